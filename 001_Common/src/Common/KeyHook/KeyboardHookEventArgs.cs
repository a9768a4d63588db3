using System;
using System.Windows.Forms;

namespace Common.KeyHook
{
	/// <summary>
	/// Carries one key event from the keyboard hook. Its values are set once in the constructor and
	/// are read-only afterwards.
	/// </summary>
	public class KeyboardHookEventArgs:  System.EventArgs
	{
		
		
		public KeyboardHookEventArgs(int evtKeyCode, bool evtPassThrough)
		{
			// Keys enumeration
			mKeyName = ((Keys)evtKeyCode).ToString();
			mKeyCode = evtKeyCode;
			mPassThrough = evtPassThrough;
		}
		
		// Property: KeyName
		private string mKeyName;
		public string KeyName
		{
			get { return this.mKeyName; }
		}
		
		// Property: KeyCode
		private int mKeyCode;
		public int KeyCode
		{
			get { return this.mKeyCode; }
		}
		
		// Property: PassThrough: Are there any other handlers needed?
		private bool mPassThrough;
		public bool PassThrough
		{
			get { return this.mPassThrough; }
		}
		
	}
}
