/*
 * Shows a playback view that puts first the cameras with recorded sequences near the current
 * playback time, ranked by the sort manager. Every configured camera is loaded once into one view
 * control. Later layouts only move those controls, giving hidden cameras a zero-size rectangle.
 * Smart Client messages drive the flow: playback time and playback commands call RefreshView,
 * which fetches sequences, ranks them, then calls UpdateView. Workspace and mode changes switch to
 * the full layout or save the configuration. Init must run before any of this, and Close undoes
 * its registrations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JetBrains.Annotations;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;
using VideoOS.Plugins.AdaptiveView.Factories;
using VideoOS.Plugins.AdaptiveView.Resources;
using ViewItem = VideoOS.Platform.Client.ViewItem;
using VideoOS.Plugins.AdaptiveView.Telemetry;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    /// <summary>
    /// Interaction logic for AdaptiveViewUserControl.xaml
    /// </summary>
    public partial class AdaptiveViewUserControl : ViewItemWpfUserControl
    {
        /// <summary>
        /// Half-width of the search window, so sequences are looked up from 4 seconds before to 4
        /// seconds after the current playback time.
        /// </summary>
        private const int LookBufferSeconds = 4;
        /// <summary>
        /// Minimum change of playback time, in seconds and in either direction, before the view is
        /// ranked again.
        /// </summary>
        private const int RefreshViewRate   = 2;
        /// <summary>
        /// Minimum change of playback time, in seconds, between two periodic playing telemetry
        /// events.
        /// </summary>
        private const int TelemetrySendRate = 15;
        
        [NotNull] private readonly AdaptiveViewItemManager  _viewItemManager;
        [NotNull] private readonly ISequenceManager         _sequenceManager;
        [NotNull] private readonly IViewLayoutManager       _viewLayoutManager;
        [NotNull] private readonly ICameraSortManager       _cameraSortManager;
        [NotNull] private readonly IAdaptiveViewAnalyzer    _adaptiveViewAnalyzer;
        /// <summary>
        /// Registration handles returned by RegisterReceiver, kept so that Close can unregister
        /// them.
        /// </summary>
        private object _workSpaceStateReceiver;
        private object _playbackIndicationReceiver;
        private object _playbackCurrentTimeReceiver;
        private object _modeChangedReceiver;
        
        [NotNull] private VideoOS.Platform.Client.ViewControl _viewControl;
        /// <summary>
        /// Starts as "PlayStop", so the view counts as paused until a play indication arrives.
        /// </summary>
        [NotNull] private PlaybackCommandData _playbackCommand = new PlaybackCommandData{ Command = "PlayStop" };
        /// <summary>
        /// Holds every configured camera in configuration order. These are the controls actually
        /// placed in the view control.
        /// </summary>
        [NotNull] private readonly List<VideoOS.Platform.Client.ViewControlItem> _itemsInMemory = new List<VideoOS.Platform.Client.ViewControlItem>();
        /// <summary>
        /// Holds the ranked subset to show. Only its FQIDs and their order are used for layout,
        /// because ChangeLayout always receives the in-memory items.
        /// </summary>
        [NotNull] private           List<VideoOS.Platform.Client.ViewControlItem> _itemsInDisplay = new List<VideoOS.Platform.Client.ViewControlItem>();
        /// <summary>
        /// The last ranking that was drawn, compared with each new ranking to skip redraws that
        /// change nothing.
        /// </summary>
        [NotNull] private           List<FQID> _currentCameraSorting = new List<FQID>();
        private Mode _lastKnownMode;
        /// <summary>
        /// Static, so all instances of this control share one flag and the camera-limit warning
        /// appears once until the count drops back within the limit.
        /// </summary>
        private static bool _hasShownLimitWarning;

        private DateTime _currentPlaybackTime = default;
        private DateTime _beginTime = default;
        private DateTime _endTime = default;
        /// <summary>
        /// Playback time of the last periodic telemetry event. Measured against it, the 15-second
        /// interval controls when the next event is sent.
        /// </summary>
        private DateTime _lastPeriodicDataTime = default;

        private bool _forceRefresh = false;
        /// <summary>
        /// Makes sure the first refresh while playing records telemetry even when the ranking has
        /// not changed.
        /// </summary>
        private bool _hasPlayedBefore = false;
        
        public AdaptiveViewUserControl([NotNull] AdaptiveViewItemManager viewItemManager,
            [NotNull] ISequenceManager sequenceManager,
            [NotNull] IViewLayoutManager viewLayoutManager,
            [NotNull] ICameraSortManager cameraSortManager,
            [NotNull] IAdaptiveViewAnalyzer adaptiveViewAnalyzer)
        {
            _viewItemManager = viewItemManager ?? throw new ArgumentNullException(nameof(viewItemManager));
            _sequenceManager = sequenceManager ?? throw new ArgumentNullException(nameof(sequenceManager));
            _viewLayoutManager = viewLayoutManager ?? throw new ArgumentNullException(nameof(viewLayoutManager));
            _cameraSortManager = cameraSortManager ?? throw new ArgumentNullException(nameof(cameraSortManager));
            _adaptiveViewAnalyzer = adaptiveViewAnalyzer ?? throw new ArgumentNullException(nameof(adaptiveViewAnalyzer));
            
            // The playback time is requested before the layout is created, so the first sequence
            // window is centred on where playback already is.
            _currentPlaybackTime = GetCurrentPlaybackTimeOrDefault();
            _lastPeriodicDataTime = GetCurrentPlaybackTimeOrDefault();
            UpdateBeginEndTime();
            InitializeComponent();
            // A placeholder control with no items, so that _viewControl is not null before Init
            // replaces it.
            _viewControl = GenerateEmptyViewControl();
        }

        private VideoOS.Platform.Client.ViewControl GenerateEmptyViewControl()
        {
            return ClientControl.Instance.GenerateViewControl(new List<VideoOS.Platform.Client.ViewControlItem>(), new List<Rectangle> {new Rectangle(0, 0, 1000, 1000)}, WindowInformation);
        }
        
        public override void Init()
        {
            // Sequences are built before the first ranking, because RefreshView reads them through
            // GetSourceSequence.
            _sequenceManager.BuildSequences(_viewItemManager.ConfigItems, _currentPlaybackTime);
            _itemsInMemory.AddRange(PreloadAllItems(_viewItemManager.ConfigItems));
            // At start every camera is displayed, so the display list equals the in-memory list.
            _itemsInDisplay.AddRange(_itemsInMemory);
            var viewLayout = _viewLayoutManager.CreateViewLayout(_itemsInDisplay.Count);
            _viewControl = ClientControl.Instance.GenerateViewControl(_itemsInDisplay, viewLayout, WindowInformation);
            AdaptiveViewContainer.Content = _viewControl;
            // Listeners are registered only after the view control exists, because their handlers
            // relayout it.
            SetupApplicationEventListeners();
            _adaptiveViewAnalyzer.SendOpenEvent(_itemsInMemory.Count);
            _viewItemManager.PropertyChangedEvent += _viewItemManager_PropertyChangedEvent;
            _viewControl.ItemDataChanged += ViewControl_ItemDataChanged;
            ValidateCameraLimitState();
        }
        
        /// <summary>
        /// Saves the data of an item that changed in the view. CreateViewControl reads it back
        /// later to rebuild that item as a data item instead of a plain camera.
        /// </summary>
        private void ViewControl_ItemDataChanged(object sender, ViewControlItemDataArgs e)
        {
            _viewItemManager.Configuration.AddOrUpdateViewItem(e.ViewControlItem.Tag as Item, e.Data);
        }

        private void _viewItemManager_PropertyChangedEvent(object sender, EventArgs e)
        {
            // Only the number of configured items is compared with the loaded items. A change that
            // keeps the count leaves the view as it is.
            if (!AnyCameraChange())
                return;
            
            // The rebuild is queued on the control's dispatcher, not run inside the event handler.
            Dispatcher.BeginInvoke(new Action(() => RebuildOnCameraChange()));
        }

        private bool AnyCameraChange()
        {
            if (_viewItemManager.ConfigItems.Count != _itemsInMemory.Count)
                return true;
            
            return false;
        }
        
        private void RebuildOnCameraChange()
        {
            // Saved item data is dropped for every loaded camera that no longer appears in the
            // configuration.
            foreach (var itemInMemory in _itemsInMemory)
            {
                if (_viewItemManager.ConfigItems.FirstOrDefault(item => item.FQID.Equals(((Item)itemInMemory.Tag).FQID)) == null)
                    _viewItemManager.Configuration.RemoveViewItem((Item)itemInMemory.Tag);
            }
            _itemsInDisplay.Clear();
            _itemsInMemory.Clear();
            
            // All controls are recreated from the current configuration, and all of them are shown
            // until the next ranking.
            _itemsInMemory.AddRange(PreloadAllItems(_viewItemManager.ConfigItems));
            _itemsInDisplay.AddRange(_itemsInMemory);
            
            UpdateView();
            // Every camera is shown now, so the next ranking is drawn even if it equals the last.
            _forceRefresh = true;
            ValidateCameraLimitState();
            // Sequences are rebuilt for the new camera set, so the next RefreshView ranks the
            // cameras now configured.
            _sequenceManager.BuildSequences(_viewItemManager.ConfigItems, _currentPlaybackTime);
        }

        private void SetupApplicationEventListeners()
        {
            _workSpaceStateReceiver = EnvironmentManager.Instance.RegisterReceiver(WorkSpaceStateChangedHandler, new MessageIdFilter(MessageId.SmartClient.WorkSpaceStateChangedIndication));
            _playbackIndicationReceiver = EnvironmentManager.Instance.RegisterReceiver(PlayBackIndicationHandler, new MessageIdFilter(MessageId.SmartClient.PlaybackIndication));
            _playbackCurrentTimeReceiver = EnvironmentManager.Instance.RegisterReceiver(PlaybackCurrentTimeHandler, new MessageIdFilter(MessageId.SmartClient.PlaybackCurrentTimeIndication));
            _modeChangedReceiver = EnvironmentManager.Instance.RegisterReceiver(ModeChangedHandler, new MessageIdFilter(MessageId.System.ModeChangedIndication));
        }

        private void RemoveApplicationEventListeners()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_playbackIndicationReceiver);
            _playbackIndicationReceiver = null;
            
            EnvironmentManager.Instance.UnRegisterReceiver(_playbackCurrentTimeReceiver);
            _playbackCurrentTimeReceiver = null;
            
            EnvironmentManager.Instance.UnRegisterReceiver(_workSpaceStateReceiver);
            _workSpaceStateReceiver = null;
            
            EnvironmentManager.Instance.UnRegisterReceiver(_modeChangedReceiver);
            _modeChangedReceiver = null;
        }
        
        private object PlaybackCurrentTimeHandler(Message message, FQID destination, FQID source)
        {
            // Ignores messages from other windows, so several adaptive views each follow only
            // their own playback controller.
            if (WindowInformation?.IsSentFromMyWindow(source) != true)
                return null;
            
            if (message.Data == null)
                throw new ArgumentNullException(nameof(message));
            
            var currentPlaybackTime = (DateTime) message.Data;

            // _currentPlaybackTime changes only here, so it holds the time of the last refresh.
            // For example, after a refresh at 10:00:00, a message at 10:00:01 is ignored and one
            // at 10:00:02 or 09:59:58 refreshes.
            if (ShouldRefreshView(message))
            {
                _currentPlaybackTime = currentPlaybackTime;
                RefreshView();
            }

            // Telemetry goes out at most once per 15 seconds of playback time, and only while
            // playing forward or in reverse.
            if (ShouldSendPlaybackTelemetry(message) && IsViewPlaying())
            {
                _lastPeriodicDataTime = currentPlaybackTime;
                _adaptiveViewAnalyzer.SendPlayingEvent(currentPlaybackTime, _playbackCommand.Command, WindowInformation);
            }
            
            return null;
        }

        private object WorkSpaceStateChangedHandler(Message message, FQID destination, FQID source)
        {
            // In setup every loaded camera gets a slot so the user can see and configure all of
            // them. Any other state restores the ranked layout.
            if ((WorkSpaceState)message.Data == WorkSpaceState.Setup)
            {
                var viewLayout = _viewLayoutManager.CreateViewLayout(_itemsInMemory.Count);
                _viewControl.ChangeLayout(_itemsInMemory, viewLayout);
            }
            else
            {
                UpdateView();
                FireClickEvent();
            }
            return null;
        }

        private object PlayBackIndicationHandler(Message message, FQID destination, FQID source)
        {
            if (WindowInformation?.IsSentFromMyWindow(source) != true)
                return null;
            // Only the three known commands are copied. Any other command, or data that is not
            // PlaybackCommandData, leaves the last command in place.
            switch ((message.Data as PlaybackCommandData)?.Command)
            {
                case "PlayForward":
                    _playbackCommand.Command = "PlayForward";
                    break;

                case "PlayReverse":
                    _playbackCommand.Command = "PlayReverse";
                    break;

                case "PlayStop":
                    _playbackCommand.Command = "PlayStop";
                    break;
            }

            // A play command ranks the view at once, at the last refreshed time, without waiting
            // for the next time message.
            if (!IsViewOnPause())
                RefreshView();
            
            return null;
        }

        private object ModeChangedHandler(Message message, FQID destination, FQID source)
        {
            if (WindowInformation?.IsSentFromMyWindow(source) != true)
                return null;
            
            var mode = (Mode)message.Data;

            // Saves when moving from playback to setup, or on any switch to idle. _lastKnownMode
            // starts at the default Mode value.
            if ((_lastKnownMode == Mode.Playback && mode == Mode.Setup) || mode == Mode.Idle)
                _viewItemManager.SaveConfiguration();
            
            _lastKnownMode = mode;
            return null;
        }
        
        private DateTime GetCurrentPlaybackTimeOrDefault()
        {
            var items = EnvironmentManager.Instance.SendMessage(new Message("SmartClient.GetCurrentPlaybackTimeRequest"), WindowInformation?.PlaybackControllerFQID, _viewItemManager.FQID);
            
            // SendMessage returns the collected answers. With no answer the result is
            // default(DateTime), the minimum date.
            var value = items.FirstOrDefault() ?? default(DateTime);

            return (DateTime)value;
        }
        
        public override void Close()
        {
            // The close telemetry still reads _currentPlaybackTime and the command, so they remain
            // set here, and only the lists are cleared.
            _itemsInDisplay.Clear();
            _itemsInMemory.Clear();
            _viewItemManager.PropertyChangedEvent -= _viewItemManager_PropertyChangedEvent;
            _viewControl.ItemDataChanged -= ViewControl_ItemDataChanged;
            _adaptiveViewAnalyzer.SendCloseEvent(_currentPlaybackTime, _playbackCommand.Command, WindowInformation);
            _viewControl.Close();
            RemoveApplicationEventListeners();
        }

        private void RefreshView()
        {
            // With no configured cameras the view stays as it is, and the placeholder from
            // UpdateView remains.
            if (!_viewItemManager.ConfigItems.Any())
                return;
            
            var sources = _viewItemManager.ConfigItems.Select(id => id.FQID).ToList();
            UpdateBeginEndTime();
            
            var sourceSequenceDictionary = _sequenceManager.GetSourceSequence(new TimeInterval(_beginTime, _endTime), sources);

            // No sequences in the window: the layout is kept, and the next ranking that does find
            // sequences is drawn even if it equals the last one.
            if (sourceSequenceDictionary.Count == 0)
            {
                _forceRefresh = true;
                return;
            }

            var cameraSorting = _cameraSortManager.Sort(sourceSequenceDictionary);

            // The time has changed and if the view is playing we want to count that as "playing"
            var isFirstPlay = IsViewPlaying() && !_hasPlayedBefore;
            // On the first refresh while playing, telemetry is recorded before the no-change
            // check. The first play is therefore counted even when the ranking is unchanged.
            if (isFirstPlay)
            {
                _adaptiveViewAnalyzer.AddData(cameraSorting.Count, _currentPlaybackTime);
                _hasPlayedBefore = true;
            }
            
            if(!_forceRefresh && HasNoUpdates(cameraSorting))
                return;
            
            // The condition excludes the first play so that one refresh never records the same
            // data twice.
            if (IsViewPlaying() && !isFirstPlay)
            {
                _adaptiveViewAnalyzer.AddData(cameraSorting.Count, _currentPlaybackTime);
            }
            
            // New controls are created only to carry the ranking. UpdateView uses their FQIDs and
            // order, not the controls themselves.
            _itemsInDisplay = CreateContent(cameraSorting);
            _currentCameraSorting = cameraSorting;
            
            UpdateView();
            _forceRefresh = false;
        }

        private bool IsViewPlaying()
        {
            return _playbackCommand.Command == "PlayReverse" || _playbackCommand.Command == "PlayForward";
        }

        private void UpdateView()
        {
            if (!_itemsInMemory.Any())
            {
                // With no loaded cameras, a single empty custom item fills the whole area.
                _viewControl.ChangeLayout(new List<VideoOS.Platform.Client.ViewControlItem> { new CustomViewControlItem(Guid.Empty, 1) }, new List<Rectangle> { new Rectangle(0, 0, 1000, 1000) });
                return;
            }
            
            var viewLayout = _viewLayoutManager.CreateViewLayout(_itemsInDisplay.Count);
            
            var displayIndex = 0;
            // Maps each displayed FQID to the layout rectangle at its rank. The FQIDs in the
            // display list must be unique or ToDictionary throws.
            var itemDictionary = _itemsInDisplay.ToDictionary(key => ((Item)key.Tag).FQID, value => viewLayout[displayIndex++]);
            var viewItemPosition = new List<Rectangle>();
            
            // Builds one rectangle per loaded camera, in memory order. Cameras not ranked get a
            // zero-size rectangle and so are hidden. For example, with memory [A,B,C,D], display
            // [C,A] and layout [r0,r1,r2], the result is [r1, 0, r0, 0] and then r2.
            for (var memoryIndex = 0; memoryIndex < _itemsInMemory.Count; memoryIndex++)
            {
                var viewItem = _itemsInMemory[memoryIndex];
                if (itemDictionary.TryGetValue(((Item)viewItem.Tag).FQID, out var value))
                    viewItemPosition.Add(value);
                else
                    viewItemPosition.Add(new Rectangle(0, 0, 0, 0));
            }

            // Layout rectangles beyond the displayed count are added after all cameras, so the
            // layout's extra slots are still passed to ChangeLayout.
            if (viewLayout.Count - _itemsInDisplay.Count > 0)
            {
                viewItemPosition.AddRange(viewLayout.GetRange(_itemsInDisplay.Count, viewLayout.Count - _itemsInDisplay.Count));
            }
            
            _viewControl.ChangeLayout(_itemsInMemory, viewItemPosition);
        }
        
        private bool HasNoUpdates(List<FQID> cameraSorting)
        {
            // True only when the new ranking has the same cameras in the same order as the last
            // one drawn.
            return _currentCameraSorting.Count == cameraSorting.Count && _currentCameraSorting.SequenceEqual(cameraSorting);
        }

        private VideoOS.Platform.Client.ViewControlItem CreateViewControl(int position, Item item)
        {
            // An item with saved, non-empty data is restored as a data item. Any other item
            // becomes a plain camera item.
            var viewItemConfiguration = _viewItemManager.Configuration.FindViewItem(item)?.Data;
            
            VideoOS.Platform.Client.ViewControlItem viewControlItem = !string.IsNullOrEmpty(viewItemConfiguration) 
                ? new DataViewControlItem(position, viewItemConfiguration) 
                : new CameraViewControlItem(position, item.FQID);
            
            // The Item is stored in Tag because the other methods cast Tag back to Item to read
            // its FQID.
            viewControlItem.Tag = item;
            return viewControlItem;
        }

        private IEnumerable<VideoOS.Platform.Client.ViewControlItem> PreloadAllItems(List<Item> items)
        {
            if (items == null) 
                throw new ArgumentNullException(nameof(items));
            
            // The counter is captured by the lazy Select, so positions run 0, 1, 2… in
            // configuration order when the caller enumerates the result.
            var position = 0;
            
            return _viewItemManager.ConfigItems.Select(item => CreateViewControl(position++, item));
        }

        private List<VideoOS.Platform.Client.ViewControlItem> CreateContent([NotNull] List<FQID> sources)
        {
            if (sources == null)
                throw new ArgumentNullException(nameof(sources));

            var position = 0;
            
            // Positions follow configuration order while the list is sorted by rank. For example,
            // config [A,B,C] and sources [C,A] give A at position 0 and C at position 1, returned
            // as [C,A]. Source FQIDs that are not configured are dropped.
            return _viewItemManager.ConfigItems
                .Where(item => sources.Contains(item.FQID))
                .Select(item => CreateViewControl(position++, item))
                .OrderBy(x => sources.IndexOf(((Item)x.Tag).FQID))
                .ToList();
        }

        private bool ShouldSendPlaybackTelemetry(Message message)
        {
            // Math.Abs lets reverse playback count as well. For example, the last event at
            // 10:00:00 and a message at 09:59:45 is exactly 15 seconds, so an event is sent.
            return Math.Abs((_lastPeriodicDataTime - (DateTime) message.Data).TotalSeconds) >= TelemetrySendRate;
        }
        
        private bool ShouldRefreshView(Message message)
        {
            return Math.Abs((_currentPlaybackTime - (DateTime) message.Data).TotalSeconds) >= RefreshViewRate;
        }

        private bool IsViewOnPause()
        {
            return _playbackCommand.Command == "PlayStop";
        }

        private void UpdateBeginEndTime()
        {
            // For example, a playback time of 12:00:10 gives a window from 12:00:06 to 12:00:14.
            _beginTime = _currentPlaybackTime.AddSeconds(-LookBufferSeconds);
            _endTime = _currentPlaybackTime.AddSeconds(LookBufferSeconds);
        }
        
        private void ValidateCameraLimitState()
        {
            // A count within the limit resets the shared flag, so the warning shows again if the
            // limit is exceeded later.
            if (_viewItemManager.TotalAmountOfCamera <= AdaptiveViewItemManager.MaxCameraLimit)
            {
                _hasShownLimitWarning = false;
                return;
            }

            if (_hasShownLimitWarning)
            {
                return;
            }
            
            var message = VideoOS.Plugins.AdaptiveView.Resources.Resources.MaximumCameraWarningMessage;
            SendSmartClientMessageCommand(message, SmartClientMessageDataType.Information);
            _hasShownLimitWarning = true;
        }
        
        private void SendSmartClientMessageCommand(string messageToSend, SmartClientMessageDataType type)
        {
            // A new object gives each message its own identity. A blank text is replaced with
            // "[Empty]".
            var smartClientMessageData = new SmartClientMessageData
            {
                MessageId = new object(),
                Message = string.IsNullOrWhiteSpace(messageToSend) ? "[Empty]" : messageToSend,
                MessageType = type,
                Priority = SmartClientMessageDataPriority.Low,
                IsClosable = true
            };
            
            var message = new Message(MessageId.SmartClient.SmartClientMessageCommand, smartClientMessageData);
            
            EnvironmentManager.Instance.SendMessage(message);
        }
        
        /// <summary>
        /// The item can be maximized and selected, and its toolbar is hidden.
        /// </summary>
        public override bool Maximizable => true;
        public override bool Selectable => true;
        public override bool ShowToolbar => false;
    }
}
