using System.Windows.Forms;

namespace melleria.MM640_Config
{
    public class MM640_TestForm : Form
    {
        public Scheduler Scheduler { set { } }
        public void UpdateHeadline(string NewInfo) { }
    }
}
