// A replacement for the outside encryption library of the login (CSSM) link, which can't be had.
// It keeps the calls InitService makes; its cipher (AES with a key fixed here) and its framing
// (a 4-byte big-endian length before each encrypted message) are its own.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace TOMSEncryption
{
    public delegate void TDataSentEvent(byte[] data);

    public delegate void TMessageReceivedEvent(string message);

    public class TOMSEncryptionHook
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("TOMS-replacement");

        private readonly Encoding _encoding;
        private readonly List<byte> _buffer = new List<byte>();

        public event TDataSentEvent OnDataSent;

        public event TMessageReceivedEvent OnMessageReceived;

        public TOMSEncryptionHook(string encodingName)
        {
            _encoding = Encoding.GetEncoding(encodingName);
        }

        /// <summary>Encodes, encrypts and frames a message, then raises OnDataSent with the bytes.</summary>
        public void SendMessage(string message)
        {
            byte[] body;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                byte[] plain = _encoding.GetBytes(message);
                using (ICryptoTransform enc = aes.CreateEncryptor())
                {
                    byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                    body = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(body, 0);
                    cipher.CopyTo(body, aes.IV.Length);
                }
            }
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            body.CopyTo(frame, 4);
            if (OnDataSent != null)
                OnDataSent(frame);
        }

        /// <summary>
        /// Takes raw chunks as they arrive and raises OnMessageReceived once for each whole frame,
        /// decrypted.
        /// </summary>
        public void ReceiveData(byte[] data)
        {
            _buffer.AddRange(data);
            while (_buffer.Count >= 4)
            {
                int length = (_buffer[0] << 24) | (_buffer[1] << 16) | (_buffer[2] << 8) | _buffer[3];
                if (_buffer.Count < 4 + length)
                    return;
                byte[] body = _buffer.GetRange(4, length).ToArray();
                _buffer.RemoveRange(0, 4 + length);
                string message;
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key;
                    byte[] iv = new byte[aes.BlockSize / 8];
                    Array.Copy(body, iv, iv.Length);
                    aes.IV = iv;
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                        message = _encoding.GetString(dec.TransformFinalBlock(body, iv.Length, body.Length - iv.Length));
                }
                if (OnMessageReceived != null)
                    OnMessageReceived(message);
            }
        }
    }
}
