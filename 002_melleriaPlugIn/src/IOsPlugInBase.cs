using System;
using System.Collections.Generic;
using System.Linq;
using melleria.Messaging;

namespace melleria.PlugIn
{
    using System.Windows.Forms;

    /// <summary>
    /// This is the most common base class for plugin classe modules like, used for child or visual-child or for device
    /// based plugins.
    /// </summary>
    public interface IOsPlugInBase
    {
        /// <summary>
        /// The plugIn module name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The MailBox interface to transmit data beside CCU-Core to the plugIn module and backs.
        /// </summary>
        IMailBox MailBox { get; }

        /// <summary>
        /// User interface as UserControl.
        /// </summary>
        UserControl Interface { set; get; }

        /// <summary>
        /// Get the run state of the worker. If this handle is False the thread is finished. It can not be loop again.
        /// To check the loop loose of your worker thread you scan the mRunning for each thread loop. If this value is
        /// False you have to break your loop. If you work with a events you read the RunWorkerCompletedEventArgs element
        /// <para> RunWorkerCompletedEventArgs.Cancelled becomes True.</para>
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Use to clear your specified entity. 
        /// You should implement this method. Right now it used by devices to clear the file credentials.
        /// </summary>
        void Clear();

        /// <summary>
        /// Use the Run command after init call to start the plugIn system. The Run command handle also the device
        /// management from CCU-Engine and MailBox management.
        /// <para>
        /// Call the worker thread to handle the message loop.  
        /// <code>
        /// mIsRunning = true;  
        /// mWorker.RunWorkerAsync();
        /// </code>
        /// </para>
        /// </summary>
        bool Start();

        /// <summary>
        /// Use to stop the worker thread loop. The worker is asynchronous thread inside the process. To stop
        /// asynchronous loop in a separate thread. In this loop you check the loop chancel state like (see also
        /// runWorkerAsync()): "if (worker.CancellationPending == true)". There you have to set the
        /// RunWorkerCompletedEventArgs.Cancelled = true. After the Queue for Cancellation check the thread busy state.
        /// Run the method in your own thread (which raised the Communications event) on the thread determine the
        /// result. Der Result ist Boolean whose value is true if the operation was cancelled and false if it ran to
        /// completion.
        /// </summary>
        void Stop();
    }
}
