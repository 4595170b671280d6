using System;
using System.Windows.Forms;

namespace ElroRel
{
    /// <summary>
    /// Hands the key code of every key pressed in a window of this program to a callback, and
    /// swallows the key when the callback returns true.
    /// </summary>
    class KeyHook : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private Func<int, bool> keyCallback;

        public KeyHook(Func<int, bool> keyCallback)
        {
            this.keyCallback = keyCallback;
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            return m.Msg == WM_KEYDOWN && keyCallback((int)m.WParam);
        }
    }
}
