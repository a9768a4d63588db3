/*
 * Reorders a captured key combination into a fixed form: each Ctrl, Shift and Alt found in the
 * input, once and in that order, followed by the last non-modifier key. A caller assigns raw keys
 * through ListsIn, calls Handle, then reads ListsOut. Handle never clears ListsHandled, so calling
 * it again appends to the previous result. For example [Shift, Ctrl, A, B] becomes [Ctrl, Shift,
 * B].
 */
using System.Collections.Generic;

namespace Common.KeyHook
{
    /// <summary>
    /// Key数据组合处理
    /// </summary>
    public class KeyDataGroupHandle
    {
        List<string> Lists = new List<string>(); //原始Key集合
        List<string> ListsHandled = new List<string>();//处理后的Key集合
        /// <summary>
        /// Holds only modifier names during Handle; it ends empty because each distinct modifier is
        /// moved out in turn.
        /// </summary>
        List<string> ListsOther = new List<string>();//处理Key集合中的ctrl,alt,shift

        /// <summary>
        /// 需处理的集合
        /// </summary>
        public List<string> ListsIn
        {
            // Stores the caller's list itself, so Handle's removal of modifiers changes that list
            // too.
            set { Lists = value; }
        }
        /// <summary>
        /// 处理后的集合
        /// </summary>
        public List<string> ListsOut
        {
            get { return ListsHandled; }
        }

        public KeyDataGroupHandle()
        {
            Lists.Clear();
            ListsHandled.Clear();
        }
        /// <summary>
        /// 按顺序加入到处理后的集合
        /// </summary>
        public void Handle()
        {
            int i = 0;
            foreach (string s in Lists)
            {
                switch (s)
                {
                    case "Ctrl": ListsOther.Add(s);
                        break;
                    case "Alt": ListsOther.Add(s);
                        break;
                    case "Shift": ListsOther.Add(s);
                        break;
                    default:
                        break;
                }
            }
            if (ListsOther.Count > 1)
            {
                // Walks backwards so RemoveAt does not shift indexes still to be visited; an entry
                // whose first occurrence is earlier is a duplicate, e.g. [Ctrl, Shift, Ctrl] drops
                // index 2.
                for (i = ListsOther.Count - 1; i >= 0; i--)
                {
                    if (ListsOther.IndexOf(ListsOther[i]) != i)
                    {
                        ListsOther.RemoveAt(i);
                    }
                }
            }
            if (ListsOther.Count > 0)
            {
                foreach (string s in ListsOther)
                {
                    // The break is needed: Remove changes the list being enumerated, and
                    // continuing the foreach would throw.
                    if (s.Equals("Ctrl"))
                    {
                        ListsHandled.Add(s);
                        ListsOther.Remove(s);
                        break;
                    }
                }
            }
            if (ListsOther.Count > 0)
            {
                foreach (string s in ListsOther)
                {
                    if (s.Equals("Shift"))
                    {
                        ListsHandled.Add(s);
                        ListsOther.Remove(s);
                        break;
                    }
                }
            }
            if (ListsOther.Count > 0)
            {
                foreach (string s in ListsOther)
                {
                    if (s.Equals("Alt"))
                    {
                        ListsHandled.Add(s);
                        ListsOther.Remove(s);
                        break;
                    }
                }
            }
            Lists.RemoveAll(delegate(string s) { return s == "Ctrl" || s == "Alt" || s == "Shift"; });
            if (Lists.Count > 0)
            {
                // Only the last remaining key is kept; earlier non-modifier keys are dropped, and
                // with none left the result holds modifiers only.
                ListsHandled.Add(Lists[Lists.Count - 1]);
            }
        }
    }
}
