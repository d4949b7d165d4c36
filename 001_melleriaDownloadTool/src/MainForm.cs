/*
 * Lets a user pick a download source (a local folder or the web), compare the tools it offers with
 * the tools recorded as installed under the Documents folder, and install one checked tool. A zip
 * tool is unpacked into the external tools folder; a full installer is started with elevation.
 * Init builds both tree views, reads the configuration, fills the source combo box and wires the
 * events. The Checking button fills the source tree through CompareList or CompareListWeb. The
 * Download button hands the checked tool to DownloadHandler, whose BackgroundWorker runs the web
 * plugins one by one, shows progress on the tree nodes through DownLoadEventHandler, and triggers
 * InstallSelectTool when it completes.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
#endregion

namespace melleria.DownloadTool
{
	public partial class MainForm : Form
	{
		#region Declarations
		// Datamember
		ConfigFile _ConfigFile = new ConfigFile();
		/// <summary>
		/// Loader for the selected source's Os60_ExternalTools.xml; LoadDownloadSourcesInfos
		/// replaces it on every source change.
		/// </summary>
		[NonSerialized]
		FileLoader _FileLoaderSource = null;
		/// <summary>
		/// Loader for the installed-tools list, created by GetInstalledTools during Init. Most tree
		/// and install methods read it without a null check, so GetInstalledTools must run before
		/// any of them.
		/// </summary>
		[NonSerialized]
		FileLoader _FileLoaderTarget = null;

		/// <summary>
		/// Emptied at every start. ZipUpdater unpacks each tool into a subfolder here named after
		/// the tool, then deletes that subfolder.
		/// </summary>
		DirectoryInfo _TempDir = null;
		/// <summary>
		/// For the web source this is a freshly emptied "download" folder under the startup path;
		/// for the local source it points at the source directory itself.
		/// </summary>
		DirectoryInfo _DownloadDir = null;
		/// <summary>
		/// The active source, looked up by its type key. It stays null while "No Download Source"
		/// is selected. The click handlers switch on its DownloadType without a null check, and
		/// SwitchingFeature keeps their buttons disabled in that case.
		/// </summary>
		DownloadSource _DownloadSource = null;
		/// <summary>
		/// Created anew by each web check; holds the fetched tool list and the download plugins.
		/// Dispose releases the last instance.
		/// </summary>
		WebLoader _WebLoaderConfigFile = null;
		/// <summary>
		/// Refilled from the local Os60_ExternalTools.xml on each local check.
		/// </summary>
		LocalSource _LocalDataSource = new LocalSource();
		/// <summary>
		/// Placeholder shown in the source tree before any check. MakeSourceNode uses the field to
		/// decide whether a new node becomes the root.
		/// </summary>
		TreeNode _RootSourceNode = null;
		TreeNode _RootTargetNode = null;

		/// <summary>
		/// These three fields are set step by step by CheckOs60Directories, so after a false result
		/// some of them can hold paths that do not exist.
		/// </summary>
		DirectoryInfo _os60Directory = null;
		DirectoryInfo _ExternalToolsDirectory = null;
		FileInfo _LocalFileSources = null;

		// Feature Objects
		enum eStates
		{
			Init,
			WaitForChecking,
			CheckingForUpdates,
			WaitForDownload,
			DownloadUpdates,
			WaitForUpdating,
			UpdateZip,
			UpdateFull,
			Close,
			Idle
		}
		/// <summary>
		/// Written by StateMachine and by the download and abort handlers. SwitchingFeature takes
		/// its state as a parameter and does not read this field.
		/// </summary>
		eStates _State = eStates.Init;


		/// <summary>
		/// Each Feature groups the toolbar items registered by the matching Feature...Init method,
		/// so SwitchingFeature can enable or disable them together.
		/// </summary>
		Feature _FeatureSelectUpdateSource = new Feature();
		Feature _FeatureCheckForUpdates = new Feature();
		Feature _FeatureDownloadUpdates = new Feature();
		/// <summary>
		/// Created with the form; Init sets its tree and subscribes to its completion events before
		/// any download can start.
		/// </summary>
		DownloadHandler _DownloadHandler = new DownloadHandler();
		Feature _FeatureAbortDownload = new Feature();
		Feature _FeatureUpdate = new Feature();
		#endregion

		#region Icon
		/// <summary>
		/// Names are used as ImageKey strings through ToString, and the numeric values are used
		/// directly as ImageIndex by UpdateTreeNode(TreeNode, Tool, eIcons). Both must therefore
		/// match the tree's image list: the names as keys, the values as positions.
		/// </summary>
		enum eIcons
		{
			Circel_Unknown = 0,
			Check_S = 1,
			Downloading_S = 2,
			Downloaded_S = 3,
			Abort_S = 4,
			Check = 5,
			Downloading = 6,
			Downloaded = 7,
			Abort = 8,
			Old = 9,
			Old_S = 10
		}
		#endregion

		#region Subclasses
		/// <summary>
		/// Receives plugin events on download threads. It finds the root node whose key equals the
		/// Tool name held in the plugin's Tag, writes status text or an icon into it, and raises
		/// Finish when a download ends or fails. DownloadHandler's polling loop needs that signal
		/// to move on.
		/// </summary>
		internal class DownLoadEventHandler
		{
			TreeView _TreeView = null;
			public TreeView Tree
			{
				get
				{
					return _TreeView;
				}
				set
				{
					_TreeView = value;
				}
			}


			/// <summary>
			/// Only stores the tree; DownloadHandler uses the parameterless constructor and
			/// supplies the tree later through its own Tree setter.
			/// </summary>
			public DownLoadEventHandler( TreeView Tree )
			{
				_TreeView = Tree;
			}

			public DownLoadEventHandler()
			{

			}

			/// <summary>
			/// Last progress value drawn, in tenths of a percent. It is shared by every download
			/// this instance handles and is never reset. A new download whose first value equals
			/// the old one skips one redraw.
			/// </summary>
			long _oldvalue = 0;
			/// <summary>
			/// Writes the exception message into the tool's node, then always raises Finish. Finish
			/// is raised even when there is no tree or the sender is not a WebLoaderFile carrying a
			/// Tool, so the waiting loop is always released.
			/// </summary>
			public void DownloadError( object sender, System.IO.ErrorEventArgs e )
			{
				// With no tree there is nothing to draw, but Finish must still be raised or
				// DownloadHandler would wait forever.
				if (_TreeView == null)
				{
					OnFinish( sender );
					return;
				}
				if (sender is WebLoaderFile)
				{
					WebLoaderFile wlf = (WebLoaderFile)sender;
					if (wlf.Tag != null)
					{
						if (wlf.Tag is Tool)
						{
							Tool tool = (Tool)wlf.Tag;
							string Name = tool.Name;
							if (_TreeView.Nodes.ContainsKey( Name ))
							{
								TreeNode node = _TreeView.Nodes[Name];
								UpdateTreeNode( node, tool.Name + ": " + e.GetException().Message );
							}
						}
					}
				}
				OnFinish( sender );
			}

			/// <summary>
			/// IsCancelAsync tells an aborted download from a completed one. The icon is set before
			/// the text, and Finish is raised on every path, including a null Tag.
			/// </summary>
			public void DownloadEnd( object sender, DownloadEndProgressArgs e )
			{
				if (_TreeView == null)
				{
					OnFinish( sender );
					return;
				}
				if (sender is WebLoaderFile)
				{
					WebLoaderFile wlf = (WebLoaderFile)sender;
					if (wlf.Tag == null)
					{
						OnFinish( sender );
						return;
					}
					if (wlf.Tag is Tool)
					{
						Tool tool = (Tool)wlf.Tag;
						string Name = tool.Name;
						if (_TreeView.Nodes.ContainsKey( Name ))
						{
							TreeNode node = _TreeView.Nodes[Name];
							// Cancelled: the Abort or Abort_S icon plus "ABORT" text. Otherwise:
							// the Downloaded or Downloaded_S icon plus "Downloaded". The icon
							// choice depends on the tool's installation type.
							if (e.IsCancelAsync)
							{
								UpdateTreeNode( node, tool, WebDownload.DownloadState.DownloadAbort );
								UpdateTreeNode( node, tool.Name + ": Download ABORT" );
							}
							else
							{
								UpdateTreeNode( node, tool, WebDownload.DownloadState.DataReady );
								UpdateTreeNode( node, tool.Name + ": Downloaded" );
							}
						}
					}
				}
				OnFinish( sender );
			}

			/// <summary>
			/// Updates the node only for ReadingData (percentage text) and OpeningConnection (icon
			/// and text). It never raises Finish; only DownloadEnd and DownloadError do.
			/// </summary>
			public void DownLoadProgress( object sender, DownLoadProgressArgs e )
			{
				if (_TreeView == null)
				{
					return;
				}
				if (sender is WebLoaderFile)
				{
					WebLoaderFile wlf = (WebLoaderFile)sender;
					if (wlf.Tag != null)
					{
						if (wlf.Tag is Tool)
						{
							Tool tool = (Tool)wlf.Tag;
							string Name = tool.Name;
							string Text = tool.Name;
							if (_TreeView.Nodes.ContainsKey( Name ))
							{
								TreeNode node = _TreeView.Nodes[Name];

								// Case order does not matter in a C# switch. DataReady matches its
								// own case and does nothing, ReadingData and OpeningConnection do
								// their work, and every other state returns through default.
								switch (e.DownloadState)
								{
									case WebDownload.DownloadState.DataReady:
										break;
									default:
										return;
									case WebDownload.DownloadState.ReadingData:
										// The percentage overload appends the value. For example,
										// "Tool: ReadingData: " with 512 of 2048 bytes becomes
										// "Tool: ReadingData:  25.0%".
										UpdateTreeNode( node, Text + ": " + e.DownloadState.ToString() + ": ", e.CurrentBytes, e.TotalBytes );
										break;
									case WebDownload.DownloadState.OpeningConnection:
										UpdateTreeNode( node, tool, e.DownloadState );
										UpdateTreeNode( node, Text + ": " + e.DownloadState.ToString() );
										break;
								}
							}
						}
					}
				}
			}


			/// <summary>
			/// Replaces the node text and forces a repaint. It does nothing for a null node, empty
			/// text, or a node already removed from its tree (TreeView null).
			/// </summary>
			void UpdateTreeNode( TreeNode Node, string Text )
			{
				if (Node == null)
				{
					return;
				}
				if (String.IsNullOrEmpty( Text ))
				{
					return;
				}
				if (Node.TreeView == null)
				{
					return;
				}

				// Call after destroy width
				if (Node.TreeView.InvokeRequired)
				{
					// Invoke runs this same overload synchronously on the tree's UI thread, where
					// InvokeRequired is false, and blocks the download thread until the update is
					// done.
					Node.TreeView.Invoke( new Action<TreeNode, string>( UpdateTreeNode ), Node, Text );
					return;
				}

				Node.Text = Text;
				Node.TreeView.Refresh();
				Node.TreeView.Update();
			}

			/// <summary>
			/// Progress text. Value = CurrentBytes*1000/TotalBytes is in tenths of a percent. For
			/// example, 1536 of 4096 bytes gives 375, shown as "37.5%". A zero total returns early
			/// so the division never runs.
			/// </summary>
			void UpdateTreeNode( TreeNode Node, string Text, long CurrentBytes, long TotalBytes )
			{
				if (Node == null)
				{
					return;
				}
				if (String.IsNullOrEmpty( Text ))
				{
					return;
				}
				if (Node.TreeView == null)
				{
					return;
				}
				if (TotalBytes == 0)
				{
					return;
				}

				long Value = (CurrentBytes * 1000) / TotalBytes;

				// The comparison runs on the calling thread, but _oldvalue is stored only after
				// marshalling. An unchanged tenth-percent therefore costs no cross-thread call.
				if (_oldvalue == Value)
				{
					return;
				}

				// Call after destroy width
				if (Node.TreeView.InvokeRequired)
				{
					Node.TreeView.Invoke( new Action<TreeNode, string, long, long>( UpdateTreeNode ), Node, Text, CurrentBytes, TotalBytes );
					return;
				}

				_oldvalue = Value;
				double p = (double)_oldvalue / 10;

				Node.Text = Text + " " + p.ToString( "0.0" ) + "%";

				Node.TreeView.Refresh();
				Node.TreeView.Update();
			}

			/// <summary>
			/// Sets the tool's state icon. The first switch returns early when the node already
			/// shows the target icon, which avoids a marshal and a repaint; the second switch
			/// applies the icon. Only ImageKey is set here. Installation types other than the two
			/// handled ones leave the icon unchanged but still repaint.
			/// </summary>
			void UpdateTreeNode( TreeNode Node, Tool Tool, WebDownload.DownloadState State )
			{
				if (Node == null)
				{
					return;
				}
				if (Node.TreeView == null)
				{
					return;
				}
				if (Tool == null)
				{
					return;
				}

				// Check if Update needed
				switch (Tool.InstallationType)
				{
					case eInstallationType.ZipUpdater:
						{
							switch (State)
							{
								case WebDownload.DownloadState.OpeningConnection:
									if (Node.ImageKey == MainForm.eIcons.Downloading.ToString())
									{
										return;
									}
									break;
								case WebDownload.DownloadState.DataReady:
									if (Node.ImageKey == MainForm.eIcons.Downloaded.ToString())
									{
										return;
									}
									break;
								case WebDownload.DownloadState.DownloadAbort:
									if (Node.ImageKey == MainForm.eIcons.Abort.ToString())
									{
										return;
									}
									break;
							}
						}
						break;
					case eInstallationType.FullInstaller:
						{
							switch (State)
							{
								case WebDownload.DownloadState.OpeningConnection:
									if (Node.ImageKey == MainForm.eIcons.Downloading_S.ToString())
									{
										return;
									}
									break;
								case WebDownload.DownloadState.DataReady:
									if (Node.ImageKey == MainForm.eIcons.Downloaded_S.ToString())
									{
										return;
									}
									break;
								case WebDownload.DownloadState.DownloadAbort:
									if (Node.ImageKey == MainForm.eIcons.Abort_S.ToString())
									{
										return;
									}
									break;
							}
						}
						break;
				}

				// Call after destroy width
				if (Node.TreeView.InvokeRequired)
				{
					Node.TreeView.Invoke( new Action<TreeNode, Tool, WebDownload.DownloadState>( UpdateTreeNode ), Node, Tool, State );
					return;
				}

				// Check of Installation Type 
				switch (Tool.InstallationType)
				{
					case eInstallationType.ZipUpdater:
						{
							switch (State)
							{
								case WebDownload.DownloadState.OpeningConnection:
									Node.ImageKey = MainForm.eIcons.Downloading.ToString();
									break;
								case WebDownload.DownloadState.DataReady:
									Node.ImageKey = MainForm.eIcons.Downloaded.ToString();
									break;
								case WebDownload.DownloadState.DownloadAbort:
									Node.ImageKey = MainForm.eIcons.Abort.ToString();
									break;
							}
						}
						break;
					case eInstallationType.FullInstaller:
						{
							switch (State)
							{
								case WebDownload.DownloadState.OpeningConnection:
									Node.ImageKey = MainForm.eIcons.Downloading_S.ToString();
									break;
								case WebDownload.DownloadState.DataReady:
									Node.ImageKey = MainForm.eIcons.Downloaded_S.ToString();
									break;
								case WebDownload.DownloadState.DownloadAbort:
									Node.ImageKey = MainForm.eIcons.Abort_S.ToString();
									break;
							}
						}
						break;
				}

				Node.TreeView.Refresh();
				Node.TreeView.Update();
			}

			/// <summary>
			/// DownloadHandler subscribes here to set its _IsFinish flag. The event is raised on
			/// whichever thread delivered the plugin event.
			/// </summary>
			public event EventHandler Finish;

			/// <summary>
			/// The plugin stays as the sender. The null check covers the case of no subscriber.
			/// </summary>
			void OnFinish( object sender )
			{
				if (Finish != null)
				{
					Finish( sender, new EventArgs() );
				}
			}

		}

		/// <summary>
		/// A group of components switched on and off together. The IsActive setter enables or
		/// disables every ToolStripItem in the list; any other component is stored but ignored.
		/// </summary>
		internal class Feature
		{
			string _Name = "";
			public string Name
			{
				get
				{
					return _Name;
				}
			}

			List<Component> _List = new List<Component>();
			/// <summary>
			/// Null entries are skipped. Duplicates are kept and simply get switched twice.
			/// </summary>
			public void Add( Component NewEntry )
			{
				if (NewEntry == null)
				{
					return;
				}
				_List.Add( NewEntry );
			}

			/// <summary>
			/// Starts true. The getter returns the last value assigned, not the items' actual
			/// Enabled state.
			/// </summary>
			bool _IsActive = true;

			public bool IsActive
			{
				get
				{
					return _IsActive;
				}
				set
				{
					_IsActive = value;
					foreach (var item in _List)
					{
						if (item is ToolStripItem)
						{
							ToolStripItemEnable( (ToolStripItem)item, _IsActive );
						}
					}
				}
			}

			/// <summary>
			/// Uses the item's owning ToolStrip to decide whether to marshal, so each registered
			/// item must already sit on a ToolStrip when IsActive is set.
			/// </summary>
			void ToolStripItemEnable( ToolStripItem Item, bool Enabled )
			{
				// Call after destroy width
				if (Item.Owner.InvokeRequired)
				{
					Item.Owner.Invoke( new Action<ToolStripItem, bool>( ToolStripItemEnable ), Item, Enabled );
					return;
				}

				Item.Enabled = Enabled;
			}

			public Feature()
			{
			}
			public Feature( string Name )
			{
				_Name = Name;
			}
		}

		/// <summary>
		/// Runs a download session on a BgW. CallBack starts the plugins of DownloadSource one at a
		/// time and polls _IsFinish, which DownLoadEventHandler's Finish sets, before starting the
		/// next. It raises DownloadComplete on the worker thread and forwards the worker's
		/// completion through RunWorkerCompleted.
		/// </summary>
		internal class DownloadHandler : IDisposable
		{
			TreeView _TreeView = null;
			public TreeView Tree
			{
				get
				{
					return _TreeView;
				}
				// The tree is also handed to the shared event handler, so progress events can find
				// the nodes to update.
				set
				{
					_TreeView = value;
					_DLEventHandler.Tree = _TreeView;
				}
			}


			/// <summary>
			/// One handler instance serves every plugin of every session, so its Finish
			/// subscription is made only once, in the constructor.
			/// </summary>
			DownLoadEventHandler _DLEventHandler = new DownLoadEventHandler();
			/// <summary>
			/// Never assigned, so the worker is created with an empty user name.
			/// </summary>
			string _Name = "";
			string Name
			{
				get
				{
					return _Name;
				}
			}

			/// <summary>
			/// Must be set before RunWorkerAsync; CallBack returns at once when it is null.
			/// </summary>
			WebLoaderPluginList _DownloadSource;
			public WebLoaderPluginList DownloadSource
			{
				get
				{
					return _DownloadSource;
				}
				set
				{
					_DownloadSource = value;
				}
			}


			/// <summary>
			/// State of CallBack's loop, reset to Initialization at the start of every run.
			/// </summary>
			eState _State;
			/// <summary>
			/// Set by Finish on the plugin's event thread, cleared just before each plugin starts,
			/// and polled by the worker loop.
			/// </summary>
			bool _IsFinish;
			BgW _Worker;

			/// <summary>
			/// Stop and Error both end CallBack's loop through the same case.
			/// </summary>
			public enum eState
			{
				Initialization = 0,
				Start,
				Wait,
				WaitForCancelAsync,
				Finished,
				Stop,
				Error
			}


			/// <summary>
			/// The worker is created before the Finish subscription. Nothing can run yet, because
			/// RunWorkerAsync is only called later.
			/// </summary>
			public DownloadHandler()
			{
				Initbgw();
				_DLEventHandler.Finish += _DLEventHandler_Finish;
			}

			private void _DLEventHandler_Finish( object sender, EventArgs e )
			{
				_IsFinish = true;
			}

			/// <summary>
			/// CallBack becomes the DoWork body, and the worker's completion is forwarded to this
			/// class's own RunWorkerCompleted subscribers.
			/// </summary>
			void Initbgw()
			{
				_Worker = new BgW( CallBack, Name );
				_Worker.WorkerSupportsCancellation = true;
				_Worker.WorkerReportsProgress = true;
				_Worker.RunWorkerCompleted += _Worker_RunWorkerCompleted;
			}

			public bool IsBusy
			{
				get
				{
					return _Worker.IsBusy;
				}
			}

			/// <summary>
			/// Guards add and remove on mRunWorkerCompleted, so subscriptions from different
			/// threads do not lose each other.
			/// </summary>
			private object objectLock = new object();
			public event RunWorkerCompletedEventHandler RunWorkerCompleted
			{
				add
				{
					lock (objectLock)
					{
						mRunWorkerCompleted += value;
					}
				}
				remove
				{
					lock (objectLock)
					{
						mRunWorkerCompleted -= value;
					}
				}
			}
			event RunWorkerCompletedEventHandler mRunWorkerCompleted;


			public event EventHandler<DownloadCompletedEventArgs> DownloadComplete;

			/// <summary>
			/// Raised from the worker thread. MainForm's handler marshals itself to the UI thread.
			/// </summary>
			void OnDownloadComplete( eDownloadCompleted Infos, object Tag )
			{
				// Event handler
				DownloadComplete?.Invoke( this, new DownloadCompletedEventArgs( Infos, Tag ) );
			}


			/// <summary>
			/// Only sets CancellationPending. CallBack notices it at the top of its loop, or in the
			/// Wait state, and then cancels the running plugin.
			/// </summary>
			public void CancelAsync()
			{
				_Worker.CancelAsync();
			}

			/// <summary>
			/// A null argument uses the parameterless overload. BackgroundWorker throws
			/// InvalidOperationException when started while busy, so callers check IsBusy first.
			/// </summary>
			public void RunWorkerAsync( object argument )
			{
				if (argument != null)
				{
					// Start the asynchronous operation.
					_Worker.RunWorkerAsync( argument );
				}
				else
				{
					_Worker.RunWorkerAsync();
				}
			}

			/// <summary>
			/// Trace with plugins A and B: Initialization queues both in PluginList.Values order.
			/// Start dequeues A, subscribes the handler, clears _IsFinish and starts A. Wait polls
			/// every 20 ms until Finish, then Finished sees one left and returns to Start for B.
			/// After B finishes, Finished raises NormalTermination with B's Tag, and Stop ends the
			/// loop.
			/// </summary>
			void CallBack( object sender, System.ComponentModel.DoWorkEventArgs e )
			{
				bool Do = true;
				_State = MainForm.DownloadHandler.eState.Initialization;
				Queue<WebLoaderPlugin> Plugins = new Queue<WebLoaderPlugin>();
				WebLoaderPlugin Plugin = null;

				while (Do)
				{
					// Checked first on every pass. e.Cancel makes RunWorkerCompleted report
					// Cancelled. A running plugin is cancelled, and the loop spins until its
					// Finish arrives before Abort is raised with a null tag.
					if (_Worker.CancellationPending)
					{
						e.Cancel = true;
						if (Plugin != null)
						{
							Plugin.CancelAsync();
							while (_IsFinish != true)
							{
								System.Threading.Thread.Sleep( 50 );
							}

							// Signal Stop Download ERROR Download
							OnDownloadComplete( eDownloadCompleted.Abort, null );

						}
						Plugin = null;
						Do = false;
					}
					else
					{
						// Returning here raises no DownloadComplete, and RunWorkerCompleted then
						// reports Cancelled as false.
						if (_DownloadSource == null)
						{
							Do = false;
							return;
						}

						switch (_State)
						{
							case MainForm.DownloadHandler.eState.Initialization:
								{
									if (_DownloadSource == null)
									{
										_State = MainForm.DownloadHandler.eState.Stop;
										// Signal Stop Download ERROR COuld Not Starting
										OnDownloadComplete( eDownloadCompleted.CouldNotStarting, null );
										return;
									}
									// An empty plugin list ends the run with CouldNotStarting. The
									// return finishes DoWork normally, so Cancelled is false as
									// well.
									if (_DownloadSource.PluginList.Count == 0)
									{
										_State = MainForm.DownloadHandler.eState.Stop;
										// Signal Stop Download ERROR COuld Not Starting
										OnDownloadComplete( eDownloadCompleted.CouldNotStarting, null );
										return;
									}

									foreach (WebLoaderPlugin item in _DownloadSource.PluginList.Values)
									{
										Plugins.Enqueue( item );
									}
									_State = MainForm.DownloadHandler.eState.Start;
								}
								break;

							case MainForm.DownloadHandler.eState.Start:
								{
									// An empty queue in Start ends the session with
									// CouldNotStarting rather than waiting on nothing.
									if (Plugins.Count == 0)
									{
										_State = MainForm.DownloadHandler.eState.Stop;
										// Signal Stop Download ERROR COuld Not Starting
										OnDownloadComplete( eDownloadCompleted.CouldNotStarting, null );
										break;
									}
									Plugin = Plugins.Dequeue();
									// The handlers are attached and _IsFinish is cleared before
									// Download is called. Events raised while Download starts are
									// caught, and a Finish left over from the previous plugin
									// cannot count for this one.
									Plugin.DownloadEnd += _DLEventHandler.DownloadEnd;
									Plugin.DownloadError += _DLEventHandler.DownloadError;
									Plugin.DownLoadProgress += _DLEventHandler.DownLoadProgress;
									_IsFinish = false;
									Plugin.Download(); // Start Download

									_State = MainForm.DownloadHandler.eState.Wait;
								}
								break;
							case MainForm.DownloadHandler.eState.Wait:
								{
									// A cancel that arrives while waiting goes through
									// WaitForCancelAsync. That state waits for the plugin's own
									// Finish before reporting Abort with the plugin's Tag.
									if (_Worker.CancellationPending || (Do == false))
									{
										Plugin.CancelAsync();
										_State = MainForm.DownloadHandler.eState.WaitForCancelAsync;
										break;
									}
									if (_IsFinish)
									{
										_State = MainForm.DownloadHandler.eState.Finished;
										break;
									}
									// The 20 ms sleep keeps the poll from spinning a core while
									// the plugin downloads on its own thread.
									System.Threading.Thread.Sleep( 20 );
								}
								break;
							case MainForm.DownloadHandler.eState.WaitForCancelAsync:
								{
									while (_IsFinish != true)
									{
										System.Threading.Thread.Sleep( 10 );
									}
									// Signal Stop Download Abort
									OnDownloadComplete( eDownloadCompleted.Abort, Plugin.Tag );
									_State = MainForm.DownloadHandler.eState.Stop;
									break;

								}
							case MainForm.DownloadHandler.eState.Finished:
								{
									// Only the last plugin's Tag travels with NormalTermination.
									if (Plugins.Count == 0)
									{
										// Signal Stop Download success  
										OnDownloadComplete( eDownloadCompleted.NormalTermination, Plugin.Tag );
										_State = MainForm.DownloadHandler.eState.Stop;
									}
									else
									{
										_State = MainForm.DownloadHandler.eState.Start;
									}

									// Clearing the plugin stops a cancel checked at the top of the
									// next pass from cancelling a download that has already
									// finished.
									Plugin = null;
									
								}
								break;
							case MainForm.DownloadHandler.eState.Stop:
							case MainForm.DownloadHandler.eState.Error:
							default:
								Do = false;
								break;
						}

					}
				}
			}

			/// <summary>
			/// The sender passed on is the BgW, because BgW raises its completion with itself as
			/// the sender.
			/// </summary>
			void _Worker_RunWorkerCompleted( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e )
			{
				if (mRunWorkerCompleted != null)
				{ 
					mRunWorkerCompleted( sender, e );
				}
			}

			#region Disposing
			private bool _Disposed;

			/// <summary>
			/// Disposes the worker once; later calls do nothing because of _Disposed.
			/// </summary>
			protected virtual void Dispose( bool disposing )
			{
				if (!_Disposed)
				{
					if (disposing)
					{
						if (_Worker != null)
						{
							_Worker.Dispose();
						}
					}

					_Disposed = true;
				}
			}

			public void Dispose()
			{
				// Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
				Dispose( disposing: true );
			}

			#endregion
		}

		/// <summary>
		/// Immutable carrier of the outcome and of the Tag of the plugin that ended the session,
		/// which is null for CouldNotStarting and for a cancel caught at the loop top.
		/// </summary>
		internal class DownloadCompletedEventArgs : EventArgs
		{
			private eDownloadCompleted _CompletedInfos;
			public eDownloadCompleted CompletedInfos
			{
				get
				{
					return _CompletedInfos;
				}
			}

			private object _Tag;
			public object Tag
			{
				get
				{
					return _Tag;
				}
			}

			public DownloadCompletedEventArgs( eDownloadCompleted CompletedInfos, object Tag )
			{
				_CompletedInfos = CompletedInfos;
				_Tag = Tag;
			}
		}

		/// <summary>
		/// The three outcomes DownloadHandler reports through DownloadComplete.
		/// </summary>
		internal enum eDownloadCompleted
		{
			CouldNotStarting = 0,
			Abort,
			NormalTermination
		}

		/// <summary>
		/// Wraps a BackgroundWorker. It sends DoWork to a supplied callback with the BgW itself as
		/// sender, and re-exposes completion and progress as events whose add and remove lock
		/// objectLock.
		/// </summary>
		internal class BgW : IDisposable
		{
			private System.ComponentModel.BackgroundWorker mWorker;
			private Action<object, DoWorkEventArgs> mCallBackFunction;


			public bool IsBusy
			{
				get
				{
					return mWorker.IsBusy;
				}
			}

			private string _User = String.Empty;
			private object objectLock = new object();

			/// <summary>
			/// Without a callback, DoWork does nothing. Progress reporting is off, so
			/// ReportProgress calls are ignored.
			/// </summary>
			public BgW()
			{
				mCallBackFunction = null;

				mWorker = new System.ComponentModel.BackgroundWorker();
				mWorker.WorkerSupportsCancellation = true;
				mWorker.DoWork += mWorker_DoWork;
				mWorker.RunWorkerCompleted += mBGW_OnRunWorkerCompleted;
				mRunWorkerCompleted = null;

				mWorker.ProgressChanged += mBGW_OnProgressChanged;
				mWorker.WorkerReportsProgress = false;
			}

			/// <summary>
			/// DownloadHandler uses this constructor; progress reporting is switched on here.
			/// </summary>
			public BgW( Action<object, DoWorkEventArgs> CallBack, string User )
			{
				mCallBackFunction = CallBack;
				_User = User;

				mWorker = new System.ComponentModel.BackgroundWorker();
				mWorker.DoWork += mWorker_DoWork;
				mWorker.WorkerSupportsCancellation = true;
				mWorker.RunWorkerCompleted += mBGW_OnRunWorkerCompleted;
				mRunWorkerCompleted = null;

				mWorker.WorkerReportsProgress = true;
				mWorker.ProgressChanged += mBGW_OnProgressChanged;
			}

			/// <summary>
			/// Detaches its own handlers before disposing the worker, so the worker raises nothing
			/// into this object during or after disposal.
			/// </summary>
			public void Dispose()
			{
				mWorker.DoWork -= mWorker_DoWork;
				mWorker.ProgressChanged -= mBGW_OnProgressChanged;
				mWorker.RunWorkerCompleted -= mBGW_OnRunWorkerCompleted;

				mCallBackFunction = null;
				mWorker.Dispose();
				GC.SuppressFinalize( this );
			}

			#region public Methods
			public void RunWorkerAsync()
			{
				mWorker.RunWorkerAsync();
			}

			public void RunWorkerAsync( object argument )
			{
				// Start the asynchronous operation.
				mWorker.RunWorkerAsync( argument );
			}
			#endregion


			#region private Methods

			/// <summary>
			/// The callback receives this wrapper as sender, not the BackgroundWorker, so it can
			/// reach CancellationPending through the wrapper.
			/// </summary>
			protected virtual void mWorker_DoWork( object Sender, DoWorkEventArgs e )
			{
				if (mCallBackFunction != null)
				{
					mCallBackFunction( this, e );
				}
			}

			#region RunWorkerCompleted

			public event RunWorkerCompletedEventHandler RunWorkerCompleted
			{
				add
				{
					lock (objectLock)
					{
						mRunWorkerCompleted += value;
					}
				}
				remove
				{
					lock (objectLock)
					{
						mRunWorkerCompleted -= value;
					}
				}
			}
			event RunWorkerCompletedEventHandler mRunWorkerCompleted;


			/// <summary>
			/// BackgroundWorker raises RunWorkerCompleted on the synchronisation context captured
			/// by RunWorkerAsync. A run started from a UI event therefore completes on the UI
			/// thread.
			/// </summary>
			protected virtual void mBGW_OnRunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
			{
				if (mRunWorkerCompleted != null)
				{
					mRunWorkerCompleted( this, e );
				}
			}
			#endregion

			#region WorkerReportsProgress
			public bool WorkerReportsProgress
			{
				get
				{
					return mWorker.WorkerReportsProgress;
				}
				set
				{
					mWorker.WorkerReportsProgress = value;
				}
			}

			/// <summary>
			/// The guard matters because BackgroundWorker.ReportProgress throws
			/// InvalidOperationException when WorkerReportsProgress is false.
			/// </summary>
			public void ReportProgress( int percentProgress )
			{
				if (mWorker.WorkerReportsProgress == true)
				{
					mWorker.ReportProgress( percentProgress );
				}
			}

			/// <summary>
			/// Any exception from ReportProgress is swallowed; its message goes only into an unused
			/// local.
			/// </summary>
			public void ReportProgress( int percentProgress, object userState )
			{
				if (mWorker.WorkerReportsProgress == true)
				{
					try
					{
						mWorker.ReportProgress( percentProgress, userState );
					}
					catch (Exception e)
					{
						string Name = e.Message;
					}
				}
			}
			#endregion

			#region ProgressChanged
			public event ProgressChangedEventHandler ProgressChanged
			{
				add
				{
					lock (objectLock)
					{
						mProgressChanged += value;
					}
				}
				remove
				{
					lock (objectLock)
					{
						mProgressChanged -= value;
					}
				}
			}
			event ProgressChangedEventHandler mProgressChanged;



			/// <summary>
			/// Unlike completion, progress is forwarded with the BackgroundWorker as sender.
			/// </summary>
			protected virtual void mBGW_OnProgressChanged( object sender, ProgressChangedEventArgs e )
			{
				if (mProgressChanged != null)
				{ mProgressChanged( sender, e ); }
			}

			#endregion

			#region Cancelation
			public bool WorkerSupportsCancellation
			{
				get
				{
					return mWorker.WorkerSupportsCancellation;
				}
				set
				{
					mWorker.WorkerSupportsCancellation = value;
				}
			}

			public bool CancellationPending
			{
				get
				{
					return mWorker.CancellationPending;
				}
			}

			/// <summary>
			/// BackgroundWorker.CancelAsync throws when cancellation support is off; any exception
			/// here is swallowed.
			/// </summary>
			public void CancelAsync()
			{

				try
				{
					mWorker.CancelAsync();
				}
				catch (Exception e)
				{
					string Name = e.Message;
				}
			}
			#endregion
			#endregion
		}
		#endregion

		#region Constructor

		/// <summary>
		/// InitializeComponent must run first, because Init reads designer-created controls such as
		/// the tree views and the toolbar items.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			Init();
			this.DoubleBuffered = true;
		}
		#endregion

		#region Init 
		/// <summary>
		/// Order matters. The temp and download folders are emptied, then the config is read before
		/// the local source can be added to it. The target loader is created before any icon
		/// update, the features are registered before SwitchingFeature, and the combo box handler
		/// is attached only after the initial selection.
		/// </summary>
		void Init()
		{
			this.Text = GetVersion();
			headLineSource.HeadLineText = "Source";
			headLineTarget.HeadLineText = "Installed Tools";

			// Make cransport dir
			_TempDir = MakeACleanDir( Application.StartupPath, "temp" );

			// Make cransport dir
			_DownloadDir = MakeACleanDir( Application.StartupPath, "download" );


			// Init Source Tree 
			BuildRootSourceNode();

			// Init ConfigFile
			_ConfigFile.ReadConfigFile( Application.StartupPath );

			// Add local Source if exist
			if (CheckOs60Directories())
			{
				// The local source is keyed by its DownloadType. It is added only when the config
				// file has no entry under that key, so a configured local entry takes precedence.
				DownloadSource downloadSource = new DownloadSource( "local", _LocalFileSources.Directory.FullName, _LocalFileSources.Name, false );
				if (!_ConfigFile.DownloadSources.Children.ContainsKey( downloadSource.DownloadType ))
				{
					_ConfigFile.DownloadSources.Children.Add( downloadSource.DownloadType, downloadSource );
				}

			}

			// Init Target Tree  
			if (GetInstalledTools())
			{
				AddTargetExternal();
			}
			else
			{
				BuildRootTargetNode();
			}

			// Load Item on Combo Box
			string[] Items = _ConfigFile.DownloadSources.KeyListe;
			string[] ItemStrings = new string[Items.Length + 1];
			ItemStrings[0] = "No Download Source";

			for (int i = 0; i < Items.Length; i++)
			{
				ItemStrings[i + 1] = Items[i];
			}

			toolStripComboBox.Items.AddRange( ItemStrings );

			string Key = "web";

			if ((Key.Length != 0) && toolStripComboBox.Items.Contains( Key ))
			{
				// SelectedIndexChanged is subscribed only further down, so this selection does not
				// fire the handler; the source is loaded by the direct call below instead.
				toolStripComboBox.SelectedItem = Key;
				DownloadSource s = _ConfigFile.DownloadSources.Children[(string)toolStripComboBox.SelectedItem];
				LoadDownloadSourcesInfos( s );
			}
			else
			{
				// With the sentinel selected, _DownloadSource stays null, and the SwitchingFeature
				// call below receives NoSource true.
				toolStripComboBox.SelectedIndex = 0;
			}
			headLine.HeadLineText = "Download Source: " + GetHeadLineText( (string)toolStripComboBox.SelectedItem );
			toolStripComboBox.SelectedIndexChanged += toolStripComboBox_SelectedIndexChanged;

			// Init Source  check uncheck
			tvwDownloadSource.CheckBoxes = false;
			// The handler lets only one root node be checked at a time; checkboxes stay hidden
			// until a check fills the tree.
			tvwDownloadSource.BeforeCheck += tvwDownloadSource_BeforeCheck;

			// Must be set before a download starts, or progress events find no tree and only raise
			// Finish.
			_DownloadHandler.Tree = tvwDownloadSource;
			_DownloadHandler.DownloadComplete += _DownloadHandler_DownloadComplete;
			_DownloadHandler.RunWorkerCompleted += _DownloadHandler_RunWorkerCompleted;

			InitFeature();
			// Needs _FileLoaderTarget from GetInstalledTools and a target node for every installed
			// tool, which AddTargetExternal has just added.
			ChangeIconOfAllDownloadTarget();


			this.FormClosing += MainForm_FormClosing;

			SwitchingFeature( eStates.WaitForChecking, _DownloadSource == null );


			// Testing 
			InitTesting();
		}

		/// <summary>
		/// Maps the two known source keys to readable text; any other name, including the sentinel,
		/// is returned unchanged.
		/// </summary>
		string GetHeadLineText( string Name )
		{
			switch (Name)
			{
				case "web":
					return "web resources";
				case "local":
					return "local resources";
				default:
					return Name;
			}
		}

		string GetVersion()
		{
			System.Reflection.AssemblyName assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();

			Version version = assemblyName.Version;
			string VersionString = version.ToString();

			return assemblyName.Name + " [" + VersionString + "]";

		}

		/// <summary>
		/// Creates Documents\Os60\ExternalTools when it is missing and loads the installed-tools
		/// list from Os60_ExternalTools.xml there. CheckOs60Directories looks for the local source
		/// under Data\ExternalTools instead.
		/// </summary>
		bool GetInstalledTools()
		{
			// Open Os60
			DirectoryInfo os60Directory = new DirectoryInfo( Environment.GetFolderPath( Environment.SpecialFolder.MyDocuments ) + "\\Os60" );
			if (!os60Directory.Exists)
			{
				os60Directory.Create();
			}
			// Open ExternalTools
			DirectoryInfo ExternalToolsDirectory = new DirectoryInfo( os60Directory + "\\ExternalTools" );
			if (!ExternalToolsDirectory.Exists)
			{
				ExternalToolsDirectory.Create();
			}
			// von Local source					   
			_FileLoaderTarget = new FileLoader( ExternalToolsDirectory.FullName, "Os60_ExternalTools.xml", "Target" );

			// Returns true on every path that does not throw.
			return true;
		}
		#endregion

		#region Menu
		/// <summary>
		/// Makes the checkboxes act like radio buttons. Before any root node's check changes, every
		/// other checked root node is unchecked, which leaves at most one checked node for the
		/// install and download handlers to pick up.
		/// </summary>
		void tvwDownloadSource_BeforeCheck( object sender, TreeViewCancelEventArgs e )
		{
			TreeNode node = e.Node;
			foreach (TreeNode item in tvwDownloadSource.Nodes)
			{
				if (!item.Name.Equals( node.Name ) && item.Checked)
				{
					item.Checked = false;
				}

			}
		}
		#endregion

		#region Download_Source
		void toolStripComboBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			ToolStripComboBox ComboBox = (ToolStripComboBox)sender;
			SetupInitDownloadSource( ComboBox );
		}

		/// <summary>
		/// Resets the source side for the current combo selection. It hides the checkboxes,
		/// resolves the DownloadSource unless the sentinel is selected, restores the placeholder,
		/// reloads the source, refreshes the target icons and updates the headline. It runs from
		/// the combo box and from _DownloadHandler_DownloadComplete after an abort or a failed
		/// start.
		/// </summary>
		void SetupInitDownloadSource( ToolStripComboBox ComboBox )
		{
			// Return if parameter not ok.
			if (ComboBox == null)
			{
				return;
			}



			DownloadSourceActivateCheckBoxes( false );

			string Name = GetDownloadSourcesName();

			DownloadSource downloadSource = null;

			// The string must match slot 0 written in Init, or the sentinel would be looked up as
			// a source name.
			if (Name.Equals( "No Download Source" ) != true)
			{
				downloadSource = _ConfigFile.DownloadSources.Children[Name];
			}


			BuildRootSourceNode();

			// Download configure file lists
			LoadDownloadSourcesInfos( downloadSource );

			// Switch icons
			ChangeIconOfAllDownloadTarget();

			headLine.HeadLineText = "Download Source: " + GetHeadLineText( Name );
		}

		string GetDownloadSourcesName()
		{
			// Call after destroy width
			if (toolStripComboBox.Owner.InvokeRequired)
			{
				// ToolStripComboBox is not a Control, so the owning ToolStrip is used to marshal
				// the read.
				return (String)toolStripComboBox.Owner.Invoke( new Func<String>( GetDownloadSourcesName ) );
			}

			return (String)toolStripComboBox.SelectedItem;
		}


		/// <summary>
		/// A null source clears the tree, switches to the no-source layout and returns false. The
		/// object passed in only chooses the branch: the source is then re-read from the config
		/// under the fixed key "local" or "web". Any other type changes nothing and still returns
		/// true.
		/// </summary>
		bool LoadDownloadSourcesInfos( DownloadSource _ActiveSource )
		{
			if (_ActiveSource == null)
			{
				tvwDownloadSource.Nodes.Clear();
				headLineSource.HeadLineText = "Source";
				StateMachine( eStates.WaitForChecking, true );
				return false;
			}

			switch (_ActiveSource.DownloadType.ToLower())
			{
				case "local":
					{
						// The local source is read in place, so its folder becomes the download
						// folder. The Download and Abort buttons are hidden, and installing goes
						// straight through the Update button.
						_DownloadSource = _ConfigFile.DownloadSources["local"];
						_DownloadDir = new DirectoryInfo( _DownloadSource.SourceDirectory );
						_FileLoaderSource = new FileLoader( _DownloadDir.FullName, "Os60_ExternalTools.xml", "Source" );

						headLineSource.HeadLineText = "Source";

						toolStripButtonCheckingForUpdates.Visible = true;
						toolStripButtonDownloadUpdate.Visible = false;
						toolStripButtonAbortDownload.Visible = false;
						tsbtnUpdate.Visible = true;
						StateMachine( eStates.WaitForChecking, false );
					}
					break;
				case "web":
					{
						_DownloadSource = _ConfigFile.DownloadSources["web"];

						// Selecting the web source empties the download folder again, discarding
						// earlier downloads.
						_DownloadDir = MakeACleanDir( Application.StartupPath, "download" );
						_FileLoaderSource = new FileLoader( _DownloadDir.FullName, "Os60_ExternalTools.xml", "Source" );

						headLineSource.HeadLineText = "Source";

						toolStripButtonCheckingForUpdates.Visible = true;
						toolStripButtonDownloadUpdate.Visible = true;
						toolStripButtonAbortDownload.Visible = true;
						tsbtnUpdate.Visible = false;
						StateMachine( eStates.WaitForChecking, false );
					}
					break;
			}

			return true;
		}


		void ChangeIconOfDownloadSource( Tool Tool )
		{
			// Call after destroy width
			if (tvwDownloadSource.InvokeRequired)
			{
				// Marshals to the tree's thread; the node is found by the tool's name and skipped
				// when absent.
				tvwDownloadSource.Invoke( new Action<Tool>( ChangeIconOfDownloadSource ), Tool );
				return;
			}

			string Name = Tool.Name;

			if (tvwDownloadSource.Nodes.ContainsKey( Name ) != true)
			{
				return;
			}

			var e = tvwDownloadSource.Nodes[Name];


			// Change iconn
			if (Tool.IsNewer)
			{
				// "Ok" and "Fail" are image keys in the tree's image list, separate from the
				// eIcons names.
				e.ImageKey = "Ok";
				e.SelectedImageKey = "Ok";
				e.ToolTipText = "This tool is newer as the installed tool and will copy automaticaly.";
			}
			else
			{
				e.ImageKey = "Fail";
				e.SelectedImageKey = "Fail";
				e.ToolTipText = "The installed tool is the current version.";
			}
		}

		void ChangeIconOfDownloadTarget( ExternalTool Tool )
		{
			// Call after destroy width
			if (tvwDownloadTarget.InvokeRequired)
			{
				// Marshals to the target tree's thread before touching any node.
				tvwDownloadTarget.Invoke( new Action<ExternalTool>( ChangeIconOfDownloadTarget ), Tool );
				return;
			}

			string Name = Tool.Name;
			// A missing key makes this lookup return null, so a node named after the tool must
			// already exist in the target tree.
			TreeNode Node = tvwDownloadTarget.Nodes[Name];

			// Change icon
			if (Tool.IsNewer)
			{
				// IsNewer and IsSameAge both show the Downloaded icon; any other result shows Old.
				Node.ImageKey = MainForm.eIcons.Downloaded.ToString();
				Node.SelectedImageKey = MainForm.eIcons.Downloaded.ToString();
				Node.ToolTipText = "This tool is current version.";
			}
			else
				if (Tool.IsSameAge)
			{
				Node.ImageKey = MainForm.eIcons.Downloaded.ToString();
				Node.SelectedImageKey = MainForm.eIcons.Downloaded.ToString();
				Node.ToolTipText = "This tool is current version.";
			}
			else
			{
				Node.ImageKey = MainForm.eIcons.Old.ToString();
				Node.SelectedImageKey = MainForm.eIcons.Old.ToString();
				Node.ToolTipText = "The tool should updated .... ";
			}
		}

		void ChangeIconOfAllDownloadTarget()
		{
			// Each installed tool is compared with an empty version string and then repainted from
			// the IsNewer and IsSameAge flags it exposes.
			foreach (var item in _FileLoaderTarget.ExtTools.Children.Values)
			{
				item.CompareTo( "" );
				ChangeIconOfDownloadTarget( item );
			}
		}


		void BuildRootSourceNode()
		{
			// Call after destroy width
			if (tvwDownloadSource.InvokeRequired)
			{
				// Marshals, then replaces the whole source tree with the single placeholder node.
				tvwDownloadSource.Invoke( new Action( BuildRootSourceNode ) );
				return;
			}

			tvwDownloadSource.Nodes.Clear();
			_RootSourceNode = tvwDownloadSource.Nodes.Add( "RootSourceNode", "No Tool Updates" );
			_RootSourceNode.ToolTipText = "Press the button \"Checking\" to get update information";
			_RootSourceNode.ImageKey = "Circel_?";
		}


		/// <summary>
		/// Appends a root node keyed by the tool's name and tagged with the tool. The returned node
		/// is the new root when _RootSourceNode was null. It does not marshal, so it must be called
		/// on the UI thread.
		/// </summary>
		TreeNode MakeSourceNode( Tool Sourcetool, string ImageKey, string SelectedImageKey, string ToolTipText )
		{
			if (Sourcetool == null)
			{
				return null;
			}



			if (_RootSourceNode == null)
			{
				_RootSourceNode = tvwDownloadSource.Nodes.Add( Sourcetool.Name, Sourcetool.Name );
				_RootSourceNode.Tag = Sourcetool;
				_RootSourceNode.ImageKey = ImageKey;
				_RootSourceNode.SelectedImageKey = SelectedImageKey;
				_RootSourceNode.ToolTipText = ToolTipText;
				return _RootSourceNode;
			}

			TreeNode node = tvwDownloadSource.Nodes.Add( Sourcetool.Name, Sourcetool.Name );
			node.Tag = Sourcetool;
			node.ImageKey = ImageKey;
			node.SelectedImageKey = SelectedImageKey;
			node.ToolTipText = ToolTipText;

			return node;
		}


		bool tvwDownloadSourceAsyncClear()
		{
			// Call after destroy width
			if (tvwDownloadSource.InvokeRequired)
			{
				// Synchronous marshal; the returned true only signals that the clear ran.
				return (bool)tvwDownloadSource.Invoke( new Func<bool>( tvwDownloadSourceAsyncClear ) );
			}


			tvwDownloadSource.Nodes.Clear();

			return true;
		}
		void DownloadSourceActivateCheckBoxes( bool Activate )
		{

			// Call after destroy width
			if (tvwDownloadSource.InvokeRequired)
			{
				// Marshals, then shows or hides the tree's checkboxes.
				tvwDownloadSource.Invoke( new Action<bool>( DownloadSourceActivateCheckBoxes ), Activate );
				return;
			}


			tvwDownloadSource.CheckBoxes = Activate;
		}

		void BuildRootTargetNode()
		{
			// Call after destroy width
			if (tvwDownloadTarget.InvokeRequired)
			{
				// The target placeholder uses the same key, "RootSourceNode", as the source
				// placeholder, but lives in the other tree.
				tvwDownloadTarget.Invoke( new Action( BuildRootTargetNode ) );
				return;
			}

			tvwDownloadTarget.Nodes.Clear();
			tvwDownloadTarget.CheckBoxes = false;
			_RootTargetNode = tvwDownloadTarget.Nodes.Add( "RootSourceNode", "No Tool installed." );
			_RootTargetNode.ToolTipText = "Press the button \"Checking\" to get update information";
			_RootTargetNode.ImageKey = "Circel_?";
		}

		/// <summary>
		/// Rebuilds the target tree from the installed-tools list, one node per tool, or shows the
		/// placeholder when the list is empty. It runs at start-up and after each zip install.
		/// </summary>
		void AddTargetExternal()
		{
			if (_FileLoaderTarget.IsNotEmpty)
			{
				tvwDownloadTargetAsyncClear();

				foreach (var item in _FileLoaderTarget.ExtTools.Children.Values)
				{
					AddTreeNoteToDownloadTarget( item );
				}
			}
			else
			{
				BuildRootTargetNode();
			}
		}

		bool tvwDownloadTargetAsyncClear()
		{
			// Call after destroy width
			if (tvwDownloadTarget.InvokeRequired)
			{
				return (bool)tvwDownloadTarget.Invoke( new Func<bool>( tvwDownloadTargetAsyncClear ) );
			}

			tvwDownloadTarget.Nodes.Clear();

			return true;
		}
		/// <summary>
		/// A tool with a null value or a name already present returns null. The duplicate check
		/// runs before marshalling, so it reads the tree from the calling thread.
		/// </summary>
		TreeNode AddTreeNoteToDownloadTarget( ExternalTool Tool )
		{
			if (Tool == null)
			{
				return null;
			}

			string TreeKey = Tool.Name;
			if (tvwDownloadTarget.Nodes.ContainsKey( TreeKey ))
			{
				return null;
			}
			// Call after destroy width
			if (tvwDownloadTarget.InvokeRequired)
			{
				return (TreeNode)tvwDownloadTarget.Invoke( new Func<ExternalTool, TreeNode>( AddTreeNoteToDownloadTarget ), Tool );
			}

			TreeNode node = tvwDownloadTarget.Nodes.Add( TreeKey, Tool.Name );
			node.Tag = Tool;
			node.ImageKey = MainForm.eIcons.Downloaded.ToString();
			node.SelectedImageKey = MainForm.eIcons.Downloaded.ToString();

			return node;
		}

		/// <summary>
		/// Deletes the folder's subfolders recursively and its files, but keeps the folder. A file
		/// in use makes Delete throw, which stops the clean-up partway.
		/// </summary>
		void DeleteSubDir( DirectoryInfo Parent )
		{
			foreach (var item in Parent.GetDirectories())
			{
				item.Delete( true );
			}

			foreach (var item in Parent.GetFiles())
			{
				item.Delete();
			}
		}


		/// <summary>
		/// Returns ParentPath\DirName, empty: it is created when missing, otherwise its contents
		/// are removed.
		/// </summary>
		DirectoryInfo MakeACleanDir( string ParentPath, string DirName )
		{
			DirectoryInfo d = new DirectoryInfo( Path.Combine( ParentPath, DirName ) );

			if (d.Exists == false)
			{
				d.Create();
			}
			else
			{
				DeleteSubDir( d );
			}

			return d;
		}
		#endregion

		#region Install

		private void tsbtnUpdate_Click( object sender, EventArgs e )
		{
			InstallSelectTool();
		}

		/// <summary>
		/// Takes the first checked root node and installs its Tool according to InstallationType.
		/// No checked node, a non-Tool tag, or another installation type returns false.
		/// </summary>
		bool InstallSelectTool()
		{
			TreeNode SelectedNode = null;
			foreach (TreeNode node in tvwDownloadSource.Nodes)
			{
				if (node.Checked == true)
				{
					SelectedNode = node;
					break;
				}
			}


			if (SelectedNode != null)
			{
				if (SelectedNode.Tag != null)
				{
					if (SelectedNode.Tag is Tool)
					{
						Tool SourceTool = (Tool)SelectedNode.Tag;
						switch (SourceTool.InstallationType)
						{
							case eInstallationType.ZipUpdater:
								return ZipUpdater( SourceTool );
							case eInstallationType.FullInstaller:
								return FullUpdater( SourceTool );
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Installs a zip tool. It checks that the tool's folder and file exist, records the new
		/// version in the installed list, unpacks the archive into temp\Name and copies it over
		/// ExternalTools\Name. It then rebuilds the target tree and compares the source list again.
		/// It returns false only for a missing tool, folder or file.
		/// </summary>
		bool ZipUpdater( Tool Sourcetool )
		{
			if (Sourcetool == null)
			{
				return false;
			}
			if (Sourcetool.Directory == null)
			{
				return false;
			}
			DirectoryInfo d = new DirectoryInfo( Sourcetool.Directory.FullName );
			if (!d.Exists)
			{
				return false;
			}
			FileInfo file = new FileInfo( Path.Combine( d.FullName, Sourcetool.FileName ) );
			if (!file.Exists)
			{
				return false;
			}



			// Update Target Information first
			ExternalTools TargetTools = _FileLoaderTarget.ExtTools;

			// Removing first turns Add into a replace. The record is saved before the copy, so the
			// installed list names the new version even when the copy below does not run.
			if (TargetTools.Children.ContainsKey( Sourcetool.Name ))
			{
				TargetTools.Children.Remove( Sourcetool.Name );
			}
			TargetTools.Children.Add( Sourcetool.Name, Sourcetool.ConvertToExternalTool() );
			_FileLoaderTarget.SaveXmlDoc();

			// Copy Tool in the destinetion
			DirectoryInfo d2 = new DirectoryInfo( _FileLoaderTarget.Path );
			DirectoryInfo target = new DirectoryInfo( Path.Combine( _TempDir.FullName, Sourcetool.Name ) );

			// FInfo is filled lazily; if it is still null or the file is missing afterwards, the
			// copy is skipped while the record stays saved.
			if (Sourcetool.FInfo == null)
			{
				Sourcetool.SetFileInfo();
			}
			FileInfo d3 = Sourcetool.FInfo;

			if ((d3 != null) && d3.Exists)
			{
				// Clears leftovers from an earlier unpack of the same tool, so the copy contains
				// only this archive's contents.
				if (target.Exists)
				{
					target.Delete( true );
				}

				// Constructed only for its effect: it unpacks d3 into target. The instance is not
				// kept.
				new Compression( d3, target );

				// Files of the same name are overwritten; files already in the destination that
				// the archive lacks are left in place.
				string Destfolder = Path.Combine( d2.FullName, Sourcetool.Name );
				if (!Directory.Exists( Destfolder ))
				{
					Directory.CreateDirectory( Destfolder );
				}

				// Overwrite new Tool Version
				CopyFolder( target, Destfolder );

				target.Delete( true );
			}

			// Update Target Tree
			AddTargetExternal();

			// Update Source Information
			ToolGroups SourceLists = null;
			// The "web" branch reads _WebLoaderConfigFile, which only a successful web check
			// creates; every other type reads the local data.
			switch (_DownloadSource.DownloadType)
			{
				case "web":
					SourceLists = _WebLoaderConfigFile.WebLoaderConfig.Source.ToolList;
					break;
				default:
					SourceLists = _LocalDataSource.ToolList;
					break;
			}

			if (_FileLoaderTarget.IsNotEmpty)
			{
				ExternalTools Tools = _FileLoaderTarget.ExtTools;
				switch (_DownloadSource.DownloadType)
				{
					case "web":
						CompareListWeb( SourceLists, Tools );
						break;
					default:
						CompareList( SourceLists, Tools );
						break;
				}
			}
			else
			{
				// Add all Entrys in the download window
				foreach (ToolGroup item in _LocalDataSource.ToolList.List.Values)
				{
					Tool lastVersion = item.GetNewerTool( "0.0.0.0" );
					AddNode( lastVersion, tvwDownloadSource, MainForm.eIcons.Downloaded.ToString(), MainForm.eIcons.Downloaded.ToString(), "This tool can be installed." );
				}
			}

			return true;
		}

		/// <summary>
		/// Recursive copy: each subfolder is copied into a folder of the same name, and each file
		/// overwrites its target.
		/// </summary>
		void CopyFolder( DirectoryInfo sourcefolder, string Targetpath )
		{
			if (!Directory.Exists( Targetpath ))
			{
				Directory.CreateDirectory( Targetpath );
			}
			foreach (DirectoryInfo SubDir in sourcefolder.GetDirectories())
			{
				string NewTargetpath = Path.Combine( Targetpath, SubDir.Name );
				CopyFolder( SubDir, NewTargetpath );
			}
			foreach (FileInfo file in sourcefolder.GetFiles())
			{
				string path = Path.Combine( Targetpath, file.Name );
				file.CopyTo( path, true );
			}
		}

		/// <summary>
		/// Runs a full installer. The user confirms a warning whose default is No; the installer is
		/// launched elevated; the installed list is updated and the application exits. A refusal, a
		/// missing file or a failed start returns false.
		/// </summary>
		bool FullUpdater( Tool tool )
		{
			// Show info message
			string MessageText = "Please note:" + "\n";
			MessageText += "Additional frameworks are required for the installation of the this tool and  may require rebooting the PC." + "\n\n";
			MessageText += "Press NO for abort." + "\n";
			MessageText += "Press YES for installation (The download tool will closing automatically)." + "\n";

			string TextTitle = "Full installation of " + tool.FullName;

			MessageBoxButtons buttons = MessageBoxButtons.YesNo;
			MessageBoxIcon icon = MessageBoxIcon.Warning;
			MessageBoxDefaultButton DefaultButton = MessageBoxDefaultButton.Button2;
			// Button2 is the default, so pressing Enter cancels the installation.
			if (AsyncMessageBox( MessageText, TextTitle, buttons, icon, DefaultButton ) == DialogResult.No)
			{
				return false;
			}

			if (tool.FInfo == null)
			{
				tool.SetFileInfo();
			}

			// Directory and FInfo are dereferenced here, before the existence check below, so both
			// must be set.
			string ToolsPath = tool.Directory.FullName;
			string InstallerFullName = tool.FInfo.FullName;

			if (!tool.FInfo.Exists)
			{
				return false;
			}

			// Startup Informations
			ProcessStartInfo info = new ProcessStartInfo();
			info.Arguments = "";
			info.UseShellExecute = true;
			// With UseShellExecute, the "runas" verb asks Windows for elevation. Declining the
			// prompt makes Start throw, which the catch turns into false.
			info.Verb = "runas";
			info.WindowStyle = ProcessWindowStyle.Normal;
			info.WorkingDirectory = ToolsPath;
			info.FileName = InstallerFullName;


			Process process = new Process();
			process.StartInfo = info;
			try
			{
				process.Start();

				// Update Target Information once the installer runs
				ExternalTools TargetTools = _FileLoaderTarget.ExtTools;

				// The record is written only after Start succeeds, replacing any earlier entry for
				// the tool.
				if (TargetTools.Children.ContainsKey( tool.Name ))
				{
					TargetTools.Children.Remove( tool.Name );
				}
				TargetTools.Children.Add( tool.Name, tool.ConvertToExternalTool() );
				_FileLoaderTarget.SaveXmlDoc();

				// The form exits while the installer keeps running.
				System.Windows.Forms.Application.Exit();
				return true;
			}
			catch (Exception Ex)
			{
				string Message = Ex.Message;
				return false;
			}
		}
		#endregion

		#region Menu

		private void exitToolStripMenuItem_Click( object sender, EventArgs e )
		{
			Application.Exit();
		}
		#endregion

		#region DownLoadHandler
		/// <summary>
		/// Only requests cancellation and does not wait, so closing continues while the worker
		/// winds down.
		/// </summary>
		void MainForm_FormClosing( object sender, FormClosingEventArgs e )
		{
			if (_DownloadHandler.IsBusy)
			{
				_DownloadHandler.CancelAsync();
			}
		}

		/// <summary>
		/// Runs on the UI thread, because the download was started from a click. When not
		/// cancelled, the install runs only if no plugin reports HasDownLoadError; the &amp;&amp;
		/// skips InstallSelectTool otherwise. Early returns from CallBack (no source, no plugins)
		/// also arrive here with Cancelled false.
		/// </summary>
		void _DownloadHandler_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			if (e.Cancelled == false)
			{
				// Reads _WebLoaderConfigFile, which the web check that preceded this download
				// created.
				if (!_WebLoaderConfigFile.WebLoaderPlugins.PluginList.Values.Any( p => p.HasDownLoadError ) && InstallSelectTool() == true)
				{
					SwitchingFeature( eStates.WaitForDownload, false );
				}
				else
				{
					// Shown both for a download error and for a false result from
					// InstallSelectTool, then the form goes back to waiting for a check.
					string MessageText = "Please note:" + "\n";
					MessageText += "The installation failed. Please press OK for checking of new tools." + "\n\n";
					string TextTitle = "Installation failed";
					MessageBoxButtons buttons = MessageBoxButtons.OK;
					MessageBoxIcon icon = MessageBoxIcon.Warning;
					MessageBoxDefaultButton DefaultButton = MessageBoxDefaultButton.Button1;

					AsyncMessageBox( MessageText, TextTitle, buttons, icon, DefaultButton );

					SwitchingFeature( eStates.WaitForChecking, false );
				}

				return;
			}

			// Cancelled run: the abort message, then back to waiting for a check.
			string MessageTextError = "Please note:" + "\n";
			MessageTextError += "The download was abort by the user. Please press OK for checking of new tools." + "\n\n";
			string TextTitleE = "Download abort";
			MessageBoxButtons buttonsE = MessageBoxButtons.OK;
			MessageBoxIcon iconE = MessageBoxIcon.Warning;
			MessageBoxDefaultButton DefaultButtonE = MessageBoxDefaultButton.Button1;

			AsyncMessageBox( MessageTextError, TextTitleE, buttonsE, iconE, DefaultButtonE );

			SwitchingFeature( eStates.WaitForChecking, false );
		}
		#endregion

		#region Help
		/// <summary>
		/// Opens the user manual PDF that sits next to the executable by starting the reader
		/// executable named below. A missing PDF returns silently; a start failure shows a warning.
		/// </summary>
		private void showHelpToolStripMenuItem_Click( object sender, EventArgs e )
		{
			string Targetname = @"Os60_DownloadTool.pdf";

			string ExeName = Application.ExecutablePath;
			FileInfo f = new FileInfo( ExeName );
			ExeName = f.Directory + @"\" + Targetname;

			if (new FileInfo( ExeName ).Exists == false)
			{
				return;
			}

			Process process = new Process();
			process.StartInfo.FileName = "AcroRd32.exe";
			process.StartInfo.Arguments = "\"" + ExeName + "\"";
			try
			{
				process.Start();
			}
			catch (Exception Ex)
			{
				string Name = Ex.Message;

				string Message = "Could not open the user documentation. Check the installation of your Adobe Reader, please.";
				string Title = "Warning";

				System.Windows.Forms.MessageBox.Show( Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}
		#endregion

		#region Start OS60 Adjust
		/// <summary>
		/// Launches a fixed-name installer beside the executable, elevated and with the given
		/// arguments. It exits the application whether or not the start succeeded, but returns
		/// without exiting when the file is missing.
		/// </summary>
		void StartTool( string ArgumentString )
		{
			FileInfo f = new FileInfo( Application.ExecutablePath );
			string ToolsPath = f.DirectoryName;

			string InstallerName = "Os60Adjust_1.0.0.7_Full.exe";

			string InstallerFullName = ToolsPath + @"\" + InstallerName;

			if (new FileInfo( InstallerFullName ).Exists != true)
			{
				return;
			}

			ProcessStartInfo info = new ProcessStartInfo();
			info.Arguments = ArgumentString;
			info.UseShellExecute = true;
			info.Verb = "runas";
			info.WindowStyle = ProcessWindowStyle.Normal;
			info.WorkingDirectory = ToolsPath;
			info.FileName = InstallerFullName;

			Process process = new Process();
			process.StartInfo = info;
			try
			{
				process.Start();
			}
			catch (Exception Ex)
			{
				string Name = Ex.Message;
			}
			Application.Exit();
		}
		#endregion

		#region Mehode for check 
		/// <summary>
		/// Succeeds only when Documents\Os60\Data\ExternalTools\Os60_ExternalTools.xml exists,
		/// checking each level in turn. On success _LocalFileSources names the local source file
		/// that Init registers.
		/// </summary>
		bool CheckOs60Directories()
		{
			string Documents = Environment.GetFolderPath( Environment.SpecialFolder.MyDocuments );
			// Check os60
			_os60Directory = new DirectoryInfo( Documents + "\\Os60" );
			if (!_os60Directory.Exists)
			{
				return false;
			}


			// Check ExternalTools
			_ExternalToolsDirectory = new DirectoryInfo( _os60Directory.FullName + "\\Data\\ExternalTools" );
			if (!_ExternalToolsDirectory.Exists)
			{
				return false;
			}
			// Check LocalFile
			_LocalFileSources = new FileInfo( _ExternalToolsDirectory.FullName + "\\" + "Os60_ExternalTools.xml" );
			if (!_LocalFileSources.Exists)
			{
				return false;
			}

			return true;
		}

		void ProvidedLocalUpdate()
		{
		}
		#endregion

		#region StateMashine


		/// <summary>
		/// Stores the new state. With NoSource it applies the no-source layout. For WaitForChecking
		/// and WaitForUpdating it applies that state's layout when the source type is "local" or
		/// "web". Other states are only stored. Without NoSource, _DownloadSource must be non-null.
		/// It returns WaitForChecking for Init and Idle otherwise.
		/// </summary>
		eStates StateMachine( eStates NewState, bool NoSource )
		{
			_State = NewState;

			if (NoSource)
			{
				SwitchingFeature( _State, NoSource );
				return eStates.Idle;
			}

			switch (_State)
			{
				case eStates.Init:
					return eStates.WaitForChecking;
				case eStates.WaitForChecking:
					switch (_DownloadSource.DownloadType)
					{
						case "local":
							SwitchingFeature( _State, false );
							break;
						case "web":
							SwitchingFeature( _State, false );

							break;
					}
					break;
				case eStates.CheckingForUpdates:
					switch (_DownloadSource.DownloadType)
					{
						case "local":
							break;
						case "web":
							break;
					}
					break;

				case eStates.WaitForUpdating:
					switch (_DownloadSource.DownloadType)
					{
						case "local":
							SwitchingFeature( _State, false );
							break;
						case "web":
							SwitchingFeature( _State, false );
							break;
					}
					break;
				case eStates.UpdateZip:
					break;
				case eStates.UpdateFull:
					break;
				case eStates.Close:
					break;
			}

			return eStates.Idle;
		}

		#endregion

		#region Feature Management

		/// <summary>
		/// Registers each toolbar item in its Feature; this must happen before the first
		/// SwitchingFeature call, or the groups have nothing to switch.
		/// </summary>
		void InitFeature()
		{
			// State WaitForChecking
			FeatureSelectUpdateSourceInit();
			FeatureCheckForUpdatesInit();

			// State WaitForDownload
			FeatureDownloadUpdatesInit();
			FeatureAbortDownloadInit();

			// State WaitForUpdating
			FeatureUpdateInit();
		}
		/// <summary>
		/// Maps each state to the enabled toolbar groups. For example, WaitForDownload enables only
		/// source selection and Download, and DownloadUpdates enables only Abort while disabling
		/// the source tree. CheckingForUpdates leaves Abort and the tree as they were, and
		/// UpdateZip and UpdateFull change nothing.
		/// </summary>
		void SwitchingFeature( eStates State, bool NoSource )
		{
			if (NoSource)
			{
				// Without a source, only the source selector stays usable.
				_FeatureSelectUpdateSource.IsActive = true;
				_FeatureCheckForUpdates.IsActive = false;
				_FeatureDownloadUpdates.IsActive = false;
				_FeatureAbortDownload.IsActive = false;
				_FeatureUpdate.IsActive = false;

				return;
			}

			switch (State)
			{
				case eStates.WaitForChecking:
					_FeatureSelectUpdateSource.IsActive = true;
					_FeatureCheckForUpdates.IsActive = true;
					_FeatureDownloadUpdates.IsActive = false;
					_FeatureAbortDownload.IsActive = false;
					_FeatureUpdate.IsActive = false;
					tvwDownloadSource.Enabled = true;
					break;
				case eStates.CheckingForUpdates:
					_FeatureSelectUpdateSource.IsActive = false;
					_FeatureCheckForUpdates.IsActive = false;
					_FeatureDownloadUpdates.IsActive = false;
					_FeatureUpdate.IsActive = false;
					break;
				case eStates.WaitForDownload:
					_FeatureSelectUpdateSource.IsActive = true;
					_FeatureCheckForUpdates.IsActive = false;
					_FeatureDownloadUpdates.IsActive = true;
					_FeatureAbortDownload.IsActive = false;
					_FeatureUpdate.IsActive = false;
					tvwDownloadSource.Enabled = true;
					break;
				case eStates.DownloadUpdates:
					_FeatureSelectUpdateSource.IsActive = false;
					_FeatureCheckForUpdates.IsActive = false;
					_FeatureDownloadUpdates.IsActive = false;
					_FeatureAbortDownload.IsActive = true;
					_FeatureUpdate.IsActive = false;
					tvwDownloadSource.Enabled = false;
					break;
				case eStates.WaitForUpdating:
					_FeatureSelectUpdateSource.IsActive = true;
					_FeatureCheckForUpdates.IsActive = false;
					_FeatureDownloadUpdates.IsActive = false;
					_FeatureAbortDownload.IsActive = false;
					_FeatureUpdate.IsActive = true;
					break;
				case eStates.UpdateZip:
				case eStates.UpdateFull:
					break;
			}
		}
		#endregion

		#region Checking For U.
		// State WaitForChecking
		void FeatureSelectUpdateSourceInit()
		{
			_FeatureSelectUpdateSource.Add( this.toolStripComboBox );

		}
		void FeatureCheckForUpdatesInit()
		{
			_FeatureCheckForUpdates.Add( this.toolStripButtonCheckingForUpdates );
		}

		/// <summary>
		/// Appends a root node for the tool, marshalling when needed. It returns false for a null
		/// tool or tree, which lets callers pass GetNewerTool results unchecked.
		/// TreeNodeCollection.Add accepts duplicate keys.
		/// </summary>
		bool AddNode( Tool Sourcetool, TreeView Target, string ImageKey, string SelectedImageKey, string ToolTipText )
		{
			if (Sourcetool == null)
			{
				return false;
			}
			if (Target == null)
			{
				return false;
			}

			// Call after destroy width
			if (Target.InvokeRequired)
			{
				return (bool)Target.Invoke( new Func<Tool, TreeView, string, string, string, bool>( AddNode ), Sourcetool, Target, ImageKey, SelectedImageKey, ToolTipText );
			}

			// Add Entry
			TreeNode node = Target.Nodes.Add( Sourcetool.Name, Sourcetool.Name );
			node.Tag = Sourcetool;
			node.ImageKey = ImageKey;
			node.SelectedImageKey = SelectedImageKey;
			node.ToolTipText = ToolTipText;

			return true;
		}

		/// <summary>
		/// Rebuilds the source tree for the web source. For an installed group it lists the newer
		/// tool, if GetNewerTool finds one, and compares the installed entry with that version (or
		/// with an empty string), then repaints its target icon. A group that is not installed
		/// lists its newest tool as downloadable.
		/// </summary>
		void CompareListWeb( ToolGroups SourceLists, ExternalTools TargetTools )
		{
			if (SourceLists == null)
			{
				return;
			}
			if (TargetTools == null)
			{
				return;
			}

			// Reset TreeViev Tool source
			tvwDownloadSourceAsyncClear();

			// Find update 
			foreach (ToolGroup item in SourceLists.List.Values)
			{
				// Groups are matched to installed tools by name.
				if (TargetTools.Children.ContainsKey( item.Name ))
				{
					// Check for newest version
					ExternalTool Tool = TargetTools.Children[item.Name];
					var CurrentAvailableTool = item.GetNewerTool( Tool.VersionString );
					if (CurrentAvailableTool == null)
					{
						Tool.CompareTo( "" );
					}
					else
					{
						string ImageKey = "";
						// Zip tools show Check and full installers show Check_S; any other type
						// leaves the key empty.
						switch (CurrentAvailableTool.InstallationType)
						{
							case eInstallationType.ZipUpdater:
								ImageKey = MainForm.eIcons.Check.ToString();
								break;
							case eInstallationType.FullInstaller:
								ImageKey = MainForm.eIcons.Check_S.ToString();
								break;
						}

						// Prepare for Update
						if (AddNode( CurrentAvailableTool, tvwDownloadSource, ImageKey, ImageKey, "This tool is newer as the installed tool and should be downloaded and installed." ))
						{
							Tool.CompareTo( CurrentAvailableTool.VersionString );
						}
						else
						{
							Tool.CompareTo( "" );
						}
					}
					// Check del  red (2) or  green (1)  symbol
					ChangeIconOfDownloadTarget( Tool );

				}
				else
				{
					Tool CurrentAvailableTool = item.GetNewerTool( "0.0.0.0" );
					if (CurrentAvailableTool == null)
					{
						continue;
					}
					string ImageKey = "";
					switch (CurrentAvailableTool.InstallationType)
					{
						case eInstallationType.ZipUpdater:
							ImageKey = MainForm.eIcons.Check.ToString();
							break;
						case eInstallationType.FullInstaller:
							ImageKey = MainForm.eIcons.Check_S.ToString();
							break;
					}
					AddNode( CurrentAvailableTool, tvwDownloadSource, ImageKey, ImageKey, "This tool can be downloaded and installed." );

				}
			}
		}

		/// <summary>
		/// Local counterpart of CompareListWeb. Nodes are added with the "Ok" key and then
		/// repainted: installed groups through the eIcons index overload, new groups through the
		/// DataReady state overload. A null GetNewerTool result makes AddNode return false, which
		/// routes it to the else branch.
		/// </summary>
		void CompareList( ToolGroups SourceLists, ExternalTools TargetTools )
		{
			if (SourceLists == null)
			{
				return;
			}
			if (TargetTools == null)
			{
				return;
			}

			// Reset TreeViev Tool source
			tvwDownloadSourceAsyncClear();

			// Find update 
			foreach (ToolGroup item in SourceLists.List.Values)
			{
				if (TargetTools.Children.ContainsKey( item.Name ))
				{
					// Check for newest version
					ExternalTool Tool = TargetTools.Children[item.Name];
					var CurrentAvailableTool = item.GetNewerTool( Tool.VersionString );

					// Prepare for Update
					if (AddNode( CurrentAvailableTool, tvwDownloadSource, "Ok", "Ok", "This tool is newer as the installed tool and should be installed." ))
					{
						// The node is looked up by the tool's name right after AddNode added it
						// under that key.
						Tool.CompareTo( CurrentAvailableTool.VersionString );
						TreeNode Node = tvwDownloadSource.Nodes[CurrentAvailableTool.Name];
						// Switch Icon
						switch (CurrentAvailableTool.InstallationType)
						{
							case eInstallationType.ZipUpdater:
								UpdateTreeNode( Node, CurrentAvailableTool, MainForm.eIcons.Downloaded );
								break;
							case eInstallationType.FullInstaller:
								UpdateTreeNode( Node, CurrentAvailableTool, MainForm.eIcons.Downloaded_S );
								break;
						}
					}
					else
					{
						Tool.CompareTo( "" );
					}
					// Check del  red (2) or  green (1)  symbol
					ChangeIconOfDownloadTarget( Tool );
				}
				else
				{
					Tool CurrentAvailableTool = item.GetNewerTool( "0.0.0.0" );
					if (AddNode( CurrentAvailableTool, tvwDownloadSource, "Ok", "Ok", "This tool can be installed." ))
					{
						TreeNode Node = tvwDownloadSource.Nodes[CurrentAvailableTool.Name];
						UpdateTreeNode( Node, CurrentAvailableTool, WebDownload.DownloadState.DataReady );
					}
				}
			}
		}

		/// <summary>
		/// Handles the Checking button. A local check reloads the local XML, compares it with the
		/// installed list and ends in WaitForUpdating. A web check fetches the tool list through a
		/// new WebLoader and ends in WaitForDownload, or in WaitForChecking if fetching fails.
		/// Features are disabled while the check runs.
		/// </summary>
		void toolStripButtonCheckingForUpdates_Click( object sender, EventArgs e )
		{
			switch (_DownloadSource.DownloadType)
			{
				case "local":
					// Prepare
					SwitchingFeature( eStates.CheckingForUpdates, false );

					// A local file that has since disappeared aborts the check and returns the
					// buttons to the waiting state.
					if (!new FileInfo( _LocalFileSources.FullName ).Exists)
					{
						SwitchingFeature( eStates.WaitForChecking, false );
						return;
					}


					// Local
					_LocalDataSource.LoadConfigFile( _LocalFileSources );
					// Get TooList source
					ToolGroups SourceLists = _LocalDataSource.ToolList;

					// Clean up the ToolList
					SourceLists.ClearUp();

					// Clear Treeviev source
					tvwDownloadSource.Nodes.Clear();
					// Nodes.Clear does not reset _RootSourceNode, so the placeholder is re-added
					// only when that field was never assigned.
					if (_RootSourceNode == null)
					{
						BuildRootSourceNode();
					}

					// With installed tools, the list is compared; without them, every group's
					// newest tool is offered for installation.
					if (_FileLoaderTarget.IsNotEmpty)
					{
						ExternalTools TargetTools = _FileLoaderTarget.ExtTools;

						// Compare works
						CompareList( SourceLists, TargetTools );
					}
					else
					{

						// Add alle Entrys in the dawnload window
						foreach (ToolGroup item in _LocalDataSource.ToolList.List.Values)
						{
							Tool lastVersion = item.GetNewerTool( "0.0.0.0" );
							if (lastVersion == null)
							{
								continue;
							}
							TreeNode Node = null;
							if (lastVersion.InstallationType == eInstallationType.FullInstaller)
							{
								Node = MakeSourceNode( lastVersion, "Check_S", "Check_S", "This tool can be installed." );
							}
							else
							{
								Node = MakeSourceNode( lastVersion, "Check", "Check", "This tool can be installed." );
							}

							if (Node != null)
							{
								UpdateTreeNode( Node, lastVersion, WebDownload.DownloadState.DataReady );
							}
						}
						if (_RootTargetNode != null)
						{
							_RootTargetNode.ToolTipText = "";
						}
					}

					// Checkboxes become available only once the tree holds real tools.
					tvwDownloadSource.CheckBoxes = true;

					SwitchingFeature( eStates.WaitForUpdating, false );
					break;
				case "web":
					// Prepare
					SwitchingFeature( eStates.CheckingForUpdates, false );

					_WebLoaderConfigFile = new WebLoader( Application.StartupPath, _DownloadSource.SourceDirectory );
					// A false result returns silently to the waiting state, with the tree
					// unchanged.
					if (_WebLoaderConfigFile.DownloadToolsList() == true)
					{
						// Check VVPN activ
						_WebLoaderConfigFile.CheckConnections();

						// Get TooList source
						SourceLists = _WebLoaderConfigFile.WebLoaderConfig.Source.ToolList;

						// Clean up the ToolList
						SourceLists.ClearUp();

						// Clear Treeview source
						tvwDownloadSource.Nodes.Clear();
						if (_RootSourceNode == null)
						{
							BuildRootSourceNode();
						}

						if (_FileLoaderTarget.IsNotEmpty)
						{
							ExternalTools TargetTools = _FileLoaderTarget.ExtTools;

							// Compare works
							CompareListWeb( SourceLists, TargetTools );
						}
						else
						{
							// Add alle Entrys in the dawnload window
							foreach (ToolGroup item in SourceLists.List.Values)
							{
								Tool lastVersion = item.GetNewerTool( "0.0.0.0" );
								if (lastVersion == null)
								{
									continue;
								}
								if (lastVersion.InstallationType == eInstallationType.FullInstaller)
								{
									MakeSourceNode( lastVersion, "Check_S", "Check_S", "This tool can be downloaded." );
								}
								else
								{
									MakeSourceNode( lastVersion, "Check", "Check", "This tool can be downloaded." );
								}
							}
						}
						if (_RootTargetNode != null)
						{
							_RootTargetNode.ToolTipText = "";
						}

						// Checkboxes are enabled, then the Download button.
						tvwDownloadSource.CheckBoxes = true;
						SwitchingFeature( eStates.WaitForDownload, false );
					}
					else
					{
						SwitchingFeature( eStates.WaitForChecking, false );
					}
					break;
			}
		}

		/// <summary>
		/// Sets the node's icon by index, using the enum's numeric value; for example, Downloaded
		/// (7) selects image 7 for both the normal and the selected state.
		/// </summary>
		void UpdateTreeNode( TreeNode Node, Tool Tool, eIcons Icon )
		{
			if (Node == null)
			{
				return;
			}
			if (Node.TreeView == null)
			{
				return;
			}
			if (Tool == null)
			{
				return;
			}

			// Call after destroy width
			if (Node.TreeView.InvokeRequired)
			{
				Node.TreeView.Invoke( new Action<TreeNode, Tool, eIcons>( UpdateTreeNode ), Node, Tool, Icon );
				return;
			}

			// Repaint width selected Icon
			int NewIconIndex;
			Node.SelectedImageIndex = NewIconIndex = Node.ImageIndex = (int)Icon;

			Node.TreeView.Refresh();
			Node.TreeView.Update();
		}
		/// <summary>
		/// Form-side copy of the state-to-icon mapping. Unlike DownLoadEventHandler's version it
		/// sets SelectedImageKey as well, but the early return compares only ImageKey.
		/// </summary>
		void UpdateTreeNode( TreeNode Node, Tool Tool, WebDownload.DownloadState State )
		{
			if (Node == null)
			{
				return;
			}
			if (Node.TreeView == null)
			{
				return;
			}
			if (Tool == null)
			{
				return;
			}


			// Check if Update needed
			switch (Tool.InstallationType)
			{
				case eInstallationType.ZipUpdater:
					{
						switch (State)
						{
							case WebDownload.DownloadState.OpeningConnection:
								if (Node.ImageKey == MainForm.eIcons.Downloading.ToString())
								{
									return;
								}
								break;
							case WebDownload.DownloadState.DataReady:
								if (Node.ImageKey == MainForm.eIcons.Downloaded.ToString())
								{
									return;
								}
								break;
							case WebDownload.DownloadState.DownloadAbort:
								if (Node.ImageKey == MainForm.eIcons.Abort.ToString())
								{
									return;
								}
								break;
						}
					}
					break;
				case eInstallationType.FullInstaller:
					{
						switch (State)
						{
							case WebDownload.DownloadState.OpeningConnection:
								if (Node.ImageKey == MainForm.eIcons.Downloading_S.ToString())
								{
									return;
								}
								break;
							case WebDownload.DownloadState.DataReady:
								if (Node.ImageKey == MainForm.eIcons.Downloaded_S.ToString())
								{
									return;
								}
								break;
							case WebDownload.DownloadState.DownloadAbort:
								if (Node.ImageKey == MainForm.eIcons.Abort_S.ToString())
								{
									return;
								}
								break;
						}
					}
					break;
			}

			// Call after destroy width
			if (Node.TreeView.InvokeRequired)
			{
				Node.TreeView.Invoke( new Action<TreeNode, Tool, WebDownload.DownloadState>( UpdateTreeNode ), Node, Tool, State );
				return;
			}

			// Check of Installation Type 
			switch (Tool.InstallationType)
			{
				case eInstallationType.ZipUpdater:
					{
						switch (State)
						{
							case WebDownload.DownloadState.OpeningConnection:
								Node.SelectedImageKey = Node.ImageKey = MainForm.eIcons.Downloading.ToString();
								break;
							case WebDownload.DownloadState.DataReady:
								Node.SelectedImageKey = Node.ImageKey = MainForm.eIcons.Downloaded.ToString();
								break;
							case WebDownload.DownloadState.DownloadAbort:
								Node.SelectedImageKey = Node.ImageKey = MainForm.eIcons.Abort.ToString();
								break;
						}
					}
					break;
				case eInstallationType.FullInstaller:
					{
						switch (State)
						{
							case WebDownload.DownloadState.OpeningConnection:
								Node.SelectedImageKey = Node.ImageKey = MainForm.eIcons.Downloading_S.ToString();
								break;
							case WebDownload.DownloadState.DataReady:
								Node.SelectedImageKey = Node.ImageKey = MainForm.eIcons.Downloaded_S.ToString();
								break;
							case WebDownload.DownloadState.DownloadAbort:
								Node.SelectedImageKey = Node.ImageKey = MainForm.eIcons.Abort_S.ToString();
								break;
						}
					}
					break;
			}

			Node.TreeView.Refresh();
			Node.TreeView.Update();
		}
		#endregion

		#region Download Updates

		// State WaitForDownload
		void FeatureDownloadUpdatesInit()
		{
			_FeatureDownloadUpdates.Add( toolStripButtonDownloadUpdate );
		}

		// State WaitForDownload it
		void toolStripButtonDownloadUpdate_Click( object sender, EventArgs e )
		{
			switch (_DownloadSource.DownloadType)
			{
				case "local":
					break;
				case "web":
					if (_WebLoaderConfigFile != null)
					{
						if (_DownloadHandler.IsBusy == true)
						{
							return;
						}

						// The list is new, so both ContainsKey checks below always pass and the
						// tool is added under its name.
						ExternalTools DownloadListe = new ExternalTools();

						if (DownloadListe != null)
						{
							// Search in the selected nodes
							TreeNode Nodes = null;
							foreach (TreeNode item in tvwDownloadSource.Nodes)
							{
								if (item.Checked == true)
								{
									Nodes = item;
									break;
								}

							}
							if (Nodes == null)
							{
								return;
							}

							if (Nodes.Tag == null)
							{
								return;
							}
							else
							{
								if (Nodes.Tag is Tool)
								{
									Tool tool = (Tool)Nodes.Tag;

									// The name, not a version, is the key; an empty name cancels
									// the download.
									string VersionString = tool.Name;
									if (String.IsNullOrEmpty( VersionString ))
									{
										return;
									}
									if (!DownloadListe.Children.ContainsKey( VersionString ))
									{
										if (!DownloadListe.Children.ContainsKey( VersionString ))
										{
											DownloadListe.Children.Add( VersionString, tool.ConvertToExternalTool() );
											string newimagekeykey = "";
											switch (tool.InstallationType)
											{
												case eInstallationType.ZipUpdater:
													newimagekeykey = MainForm.eIcons.Check.ToString();
													break;
												case eInstallationType.FullInstaller:
													newimagekeykey = MainForm.eIcons.Check_S.ToString();
													break;
											}
											// Resets the icon to Check or Check_S and the text to
											// the bare name, removing progress text left by an
											// earlier attempt.
											Nodes.ImageKey = newimagekeykey;
											Nodes.Text = tool.Name;

										}
									}
								}
							}

							if (DownloadListe.Children.Count == 0)
							{
								return;
							}

							// Add the selected files in the download handler
							_WebLoaderConfigFile.WebLoaderPlugins.PluginList.Clear();
							_WebLoaderConfigFile.WebLoaderPlugins.AddDownLoad( DownloadListe );
							_DownloadHandler.DownloadSource = _WebLoaderConfigFile.WebLoaderPlugins;

							// Start download
							_DownloadHandler.RunWorkerAsync( null );

							// Next Wait State
							_State = eStates.DownloadUpdates;
							// Runs right after the worker starts, so only Abort is usable while
							// the download runs.
							SwitchingFeature( _State, false );
						}
						return;
					}
					break;
			}
		}

		void _DownloadHandler_DownloadComplete( object sender, DownloadCompletedEventArgs e )
		{
			// Raised on the download worker's thread
			if (this.InvokeRequired)
			{
				// Invoke blocks the worker until this handler has run on the UI thread.
				this.Invoke( new EventHandler<DownloadCompletedEventArgs>( _DownloadHandler_DownloadComplete ), sender, e );
				return;
			}

			var Info = e.CompletedInfos;

			// Abort and CouldNotStarting rebuild the source view, replacing any abort icon the
			// progress handler drew. NormalTermination does nothing here, because installation
			// follows in RunWorkerCompleted.
			switch (Info)
			{
				case eDownloadCompleted.Abort:
					// Call after destroy width
					SetupInitDownloadSource( toolStripComboBox );
					return;
				case eDownloadCompleted.NormalTermination:
					break;
				case eDownloadCompleted.CouldNotStarting:
					// Call after destroy width
					SetupInitDownloadSource( toolStripComboBox );
					break;
			}

		}
		#endregion

		#region Abort Download
		void FeatureAbortDownloadInit()
		{
			_FeatureAbortDownload.Add( toolStripButtonAbortDownload );
		}

		/// <summary>
		/// Only requests cancellation; the buttons return to the waiting layout at once.
		/// RunWorkerCompleted later shows the abort message and sets the same layout again.
		/// </summary>
		private void toolStripButtonAbortDownload_Click( object sender, EventArgs e )
		{
			_DownloadHandler.CancelAsync();
			_State = eStates.WaitForChecking;
			SwitchingFeature( _State, false );
		}
		#endregion

		#region Update
		void FeatureUpdateInit()
		{
			_FeatureUpdate.Add( this.tsbtnUpdate );
		}
		#endregion

		#region AsyncMesageBox
		/// <summary>
		/// Can be called from any thread; it marshals synchronously and shows the box owned by the
		/// form, returning the user's choice.
		/// </summary>
		DialogResult AsyncMessageBox( string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, MessageBoxDefaultButton DefaultButton )
		{
			if (this.InvokeRequired)
			{
				return (DialogResult)this.Invoke( new Func<string, string, MessageBoxButtons, MessageBoxIcon, MessageBoxDefaultButton, DialogResult>( AsyncMessageBox ), Text, Caption, Buttons, Icon, DefaultButton );
			}


			return MessageBox.Show( this, Text, Caption, Buttons, Icon, DefaultButton );
		}
		#endregion

		#region Testmethoden
		/// <summary>
		/// Attaches an empty handler to the Download button's EnabledChanged event.
		/// </summary>
		private void InitTesting()
		{
			// Button handle
			toolStripButtonDownloadUpdate.EnabledChanged += ToolStripButtonDownloadUpdate_EnabledChanged;

		}

		private void ToolStripButtonDownloadUpdate_EnabledChanged( object sender, EventArgs e )
		{
		}
		#endregion

		#region Disposing
		/// <summary>
		/// Releases the designer components, then the download handler with its worker, then the
		/// last web loader.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (_DownloadHandler != null)
				{
					// !!! BGW needed BackgroundWorker notification member methods so disposing order is important.
					_DownloadHandler.Dispose();
				}
				if (_WebLoaderConfigFile != null)
				{
					_WebLoaderConfigFile.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
	}
}
