using System.Windows.Forms;

namespace melleria.ExternalTools
{
    public delegate void ExternalToolEnabledChangedEventHandler(object sender, EnabledEventArgs e);
    public delegate void ExternalToolVisibleChangedEventHandler(object sender, VisibleEventArgs e);

    public interface IExternalTool
    {
        // unique for each type
        string Name { get; }

        // program name and file type dependent execution
        string Program { get; set; }

        // program path
        string Path { get; set; }

        // command line arguments - if any
        string Arguments { get; set; }
        // describe the tool type based on the file name extension
        string ToolType { get; set; }

        // user interaction with the menu
        ToolStripMenuItem MenuItem { get; }
        /// <summary>
        /// Setting the value may only raise a change event, so the getter does not always return
        /// what was set.
        /// </summary>
        bool Enabled { get; set; }
        bool Visible { get; set; }

        // the caller
        object Plugin { get; set; }

        // runtime conditions
        string PreCondition { get; set; }
        string PostCondition { get; set; }

        // event support
        System.Func<string, ExternalTool, bool> PreStart { get; set; }
        System.Func<string, ExternalTool, bool> PostStart { get; set; }
        /// <summary>
        /// Turns the stored arguments into the command line actually passed at start.
        /// </summary>
        System.Func<string, string> GetArgumentString { get; set; }

        /// <summary>
        /// True when the Os 6.0 host should be closed for the tool.
        /// </summary>
        bool CloseOs60 { get; }

        // basic run attempt
        bool StartTool();


        // Os 6.0 device version requirements test
        bool CheckUnitList(string Unit);

        // event support
        event ExternalToolEnabledChangedEventHandler EnabledChanged;
        event ExternalToolVisibleChangedEventHandler VisibleChanged;

    }
}
