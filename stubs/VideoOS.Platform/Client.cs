// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone; the client itself creates the plug-in's view items and shows them.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// A kind of view item that a plug-in offers.
    /// </summary>
    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract Image Icon { get; }
        public abstract string Name { get; }
        public abstract bool HideSetupItem { get; }
        internal abstract bool PreventInclusion { get; }

        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemManager GenerateViewItemManager();
    }

    /// <summary>
    /// One view item in a view, with the properties that the view stores for it.
    /// </summary>
    public abstract class ViewItemManager
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        protected ViewItemManager(string name)
        {
        }

        /// <summary>
        /// Raised when the properties are saved.
        /// </summary>
        public event EventHandler PropertyChangedEvent;

        public FQID FQID { get; set; }

        /// <summary>
        /// The properties as last saved, where the host's side stores the view.
        /// </summary>
        public Dictionary<string, string> SavedProperties { get; private set; } = new Dictionary<string, string>();

        public abstract IEnumerable<FQID> RelatedCameraIds { get; }

        public abstract void PropertiesLoaded();

        public abstract ViewItemWpfUserControl GenerateViewItemWpfUserControl();

        /// <summary>
        /// Fills the properties from a stored view, as the client does before PropertiesLoaded.
        /// </summary>
        public void LoadProperties(Dictionary<string, string> properties)
        {
            foreach (var property in properties)
            {
                _properties[property.Key] = property.Value;
            }
        }

        public string GetProperty(string key)
        {
            return _properties.TryGetValue(key, out var value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        public void SaveProperties()
        {
            SavedProperties = new Dictionary<string, string>(_properties);
            PropertyChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The WPF control of a view item.
    /// </summary>
    public abstract class ViewItemWpfUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The window that shows the control, which the client sets.
        /// </summary>
        public WindowInformation WindowInformation { get; set; }

        public abstract bool Maximizable { get; }
        public abstract bool Selectable { get; }
        public abstract bool ShowToolbar { get; }

        public abstract void Init();
        public abstract void Close();

        /// <summary>
        /// Tells the client that the view item was clicked, so that the client selects it; the
        /// stand-in has no client to select it in.
        /// </summary>
        protected void FireClickEvent()
        {
        }
    }

    /// <summary>
    /// A view item as the client stores it.
    /// </summary>
    public class ViewItem
    {
    }

    /// <summary>
    /// Where a view item is shown: its window and that window's playback controller.
    /// </summary>
    public class WindowInformation
    {
        public FQID Window { get; set; }

        public FQID PlaybackControllerFQID { get; set; }

        /// <summary>
        /// True for a sender that is this window or its playback controller.
        /// </summary>
        public bool IsSentFromMyWindow(FQID sender)
        {
            return sender != null && (sender.Equals(Window) || sender.Equals(PlaybackControllerFQID));
        }
    }

    /// <summary>
    /// The client's tile renderer, not rebuilt here: it keeps the items and rectangles of the last
    /// layout.
    /// </summary>
    public class ViewControl
    {
        public event EventHandler<ViewControlItemDataArgs> ItemDataChanged;

        public List<ViewControlItem> Items { get; private set; }

        public List<Rectangle> Rectangles { get; private set; }

        public void ChangeLayout(List<ViewControlItem> items, List<Rectangle> rectangles)
        {
            Items = new List<ViewControlItem>(items);
            Rectangles = new List<Rectangle>(rectangles);
        }

        /// <summary>
        /// Raised by a tile whose settings the user changed.
        /// </summary>
        public void ChangeItemData(ViewControlItem item, string data)
        {
            ItemDataChanged?.Invoke(this, new ViewControlItemDataArgs { ViewControlItem = item, Data = data });
        }

        /// <summary>
        /// Ends the control: it shows nothing more.
        /// </summary>
        public void Close()
        {
            ChangeLayout(new List<ViewControlItem>(), new List<Rectangle>());
        }
    }

    public class ViewControlItemDataArgs : EventArgs
    {
        public ViewControlItem ViewControlItem { get; set; }

        public string Data { get; set; }
    }

    /// <summary>
    /// One tile of a view control; the client's renderer, not rebuilt here, reads what the tile
    /// is made from.
    /// </summary>
    public abstract class ViewControlItem
    {
        public object Tag { get; set; }
    }

    /// <summary>
    /// A tile that shows a camera.
    /// </summary>
    public class CameraViewControlItem : ViewControlItem
    {
        public CameraViewControlItem(int position, FQID cameraId)
        {
        }
    }

    /// <summary>
    /// A tile restored from its stored settings.
    /// </summary>
    public class DataViewControlItem : ViewControlItem
    {
        public DataViewControlItem(int position, string data)
        {
        }
    }

    /// <summary>
    /// A tile of a plug-in's own kind.
    /// </summary>
    public class CustomViewControlItem : ViewControlItem
    {
        public CustomViewControlItem(Guid kind, int position)
        {
        }
    }

    /// <summary>
    /// The client's modes.
    /// </summary>
    public enum Mode
    {
        Idle,
        Playback,
        Setup
    }

    /// <summary>
    /// The state of the client's workspace.
    /// </summary>
    public enum WorkSpaceState
    {
        Normal,
        Setup
    }

    public enum SmartClientMessageDataType
    {
        Information
    }

    public enum SmartClientMessageDataPriority
    {
        Low
    }

    /// <summary>
    /// A message for the client to show to its user.
    /// </summary>
    public class SmartClientMessageData
    {
        public object MessageId { get; set; }
        public string Message { get; set; }
        public SmartClientMessageDataType MessageType { get; set; }
        public SmartClientMessageDataPriority Priority { get; set; }
        public bool IsClosable { get; set; }
    }

    /// <summary>
    /// What an export asks of a plug-in.
    /// </summary>
    public class ExportParameters
    {
    }

    /// <summary>
    /// Takes part in an export of recordings.
    /// </summary>
    public abstract class ExportManager
    {
        protected ExportManager(ExportParameters exportParameters)
        {
        }

        public abstract bool ExportPerformed { get; }
        public abstract bool IncludePluginFilesInExport { get; }
        public abstract int Progress { get; }
        public abstract string LastErrorMessage { get; }

        public abstract void ExportStarting();
        public abstract void ExportFailed();
        public abstract void ExportCancelled();
        public abstract void ExportComplete();
    }
}
