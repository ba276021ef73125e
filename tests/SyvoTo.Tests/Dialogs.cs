using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyvoTo.Tests
{
    /// <summary>
    /// Answers the EzMessage dialogs that a job opens, in order, and records what each one said.
    /// A WinForms timer runs inside the dialog's own message loop.
    /// </summary>
    internal sealed class Dialogs : System.IDisposable
    {
        private readonly Queue<DialogResult> answers;
        private readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Shown = new List<string>();

        public Dialogs(params DialogResult[] answers)
        {
            this.answers = new Queue<DialogResult>(answers);
            timer.Tick += delegate
            {
                foreach (EzMessage msg in Application.OpenForms.OfType<EzMessage>().Where(f => f.Visible).ToList())
                {
                    TextBox text = msg.Controls.Find("MsgText", true).OfType<TextBox>().FirstOrDefault();
                    Shown.Add(msg.Text + "|" + (text != null ? text.Text : string.Empty));
                    msg.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.Cancel;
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
