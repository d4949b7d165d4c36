using System.Threading;
using System.Windows.Forms;

namespace melleria.Tests
{
    /// <summary>
    /// Posts to a form's thread, as a program's window thread does; Mono's own forms context posts
    /// to the thread that first made one.
    /// </summary>
    sealed class FormContext : SynchronizationContext
    {
        readonly Control _Form;
        public FormContext(Control form) { _Form = form; }
        public override void Post(SendOrPostCallback d, object state) { _Form.BeginInvoke(d, state); }
    }
}
