using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyvoTo.Tests
{
    /// <summary>
    /// Answers the EzMessage dialogs that a job opens, in order, by pressing the visible button with
    /// the given caption (Yes, No, OK, Cancel), and records what each one said. With no answer left
    /// it presses the dialog's cancel button. A WinForms timer runs inside the dialog's own message loop.
    /// </summary>
    internal sealed class Dialogs : System.IDisposable
    {
        private readonly Queue<string> answers;
        private readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Shown = new List<string>();

        public Dialogs(params string[] answers)
        {
            this.answers = new Queue<string>(answers);
            timer.Tick += delegate
            {
                foreach (EzMessage msg in Application.OpenForms.OfType<EzMessage>().Where(f => f.Visible).ToList())
                {
                    TextBox text = msg.Controls.Find("MsgText", true).OfType<TextBox>().FirstOrDefault();
                    Shown.Add(msg.Text + "|" + (text != null ? text.Text : string.Empty));
                    IButtonControl button = this.answers.Count == 0 ? msg.CancelButton
                        : msg.Controls.OfType<Button>().Single(b => b.Visible && b.Text == this.answers.Peek());
                    if (this.answers.Count > 0) this.answers.Dequeue();
                    button.PerformClick();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
