using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Fentenex.Quavodor.Core
{
    [DebuggerNonUserCode]
    [GeneratedCode("PropertyChanged.Fody", "3.3.1.0")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal static class PropertyChangedEventArgsLookup
    {
        internal static readonly PropertyChangedEventArgs Active = new PropertyChangedEventArgs("Active");

        internal static readonly PropertyChangedEventArgs AddTagCommand = new PropertyChangedEventArgs("AddTagCommand");

        internal static readonly PropertyChangedEventArgs AllDecks = new PropertyChangedEventArgs("AllDecks");

        internal static readonly PropertyChangedEventArgs Annotation = new PropertyChangedEventArgs("Annotation");

        internal static readonly PropertyChangedEventArgs AnnotationChanged = new PropertyChangedEventArgs("AnnotationChanged");

        internal static readonly PropertyChangedEventArgs AnnotationCommand = new PropertyChangedEventArgs("AnnotationCommand");

        internal static readonly PropertyChangedEventArgs AnnotationImagePath = new PropertyChangedEventArgs("AnnotationImagePath");

        internal static readonly PropertyChangedEventArgs AnnotationToolSelected = new PropertyChangedEventArgs("AnnotationToolSelected");

        internal static readonly PropertyChangedEventArgs AnnotationWithFallbackImagePath = new PropertyChangedEventArgs("AnnotationWithFallbackImagePath");

        internal static readonly PropertyChangedEventArgs ArgbColor = new PropertyChangedEventArgs("ArgbColor");

        internal static readonly PropertyChangedEventArgs AssetName = new PropertyChangedEventArgs("AssetName");

        internal static readonly PropertyChangedEventArgs CancelCommand = new PropertyChangedEventArgs("CancelCommand");

        internal static readonly PropertyChangedEventArgs CanShowLoading = new PropertyChangedEventArgs("CanShowLoading");

        internal static readonly PropertyChangedEventArgs Checked = new PropertyChangedEventArgs("Checked");

        internal static readonly PropertyChangedEventArgs CircleCommand = new PropertyChangedEventArgs("CircleCommand");

        internal static readonly PropertyChangedEventArgs CircleToolSelected = new PropertyChangedEventArgs("CircleToolSelected");

        internal static readonly PropertyChangedEventArgs CloseAnnotationDetailCommand = new PropertyChangedEventArgs("CloseAnnotationDetailCommand");

        internal static readonly PropertyChangedEventArgs ColorSelectedCommand = new PropertyChangedEventArgs("ColorSelectedCommand");

        internal static readonly PropertyChangedEventArgs CommandEditValue = new PropertyChangedEventArgs("CommandEditValue");

        internal static readonly PropertyChangedEventArgs ConnectTab = new PropertyChangedEventArgs("ConnectTab");

        internal static readonly PropertyChangedEventArgs Content = new PropertyChangedEventArgs("Content");

        internal static readonly PropertyChangedEventArgs Count = new PropertyChangedEventArgs("Count");

        internal static readonly PropertyChangedEventArgs CreateDeckCommand = new PropertyChangedEventArgs("CreateDeckCommand");

        internal static readonly PropertyChangedEventArgs DeckCreatedAt = new PropertyChangedEventArgs("DeckCreatedAt");

        internal static readonly PropertyChangedEventArgs DeckCreatedAtDouble = new PropertyChangedEventArgs("DeckCreatedAtDouble");

        internal static readonly PropertyChangedEventArgs DeckId = new PropertyChangedEventArgs("DeckId");

        internal static readonly PropertyChangedEventArgs DeckName = new PropertyChangedEventArgs("DeckName");

        internal static readonly PropertyChangedEventArgs DeckOptions = new PropertyChangedEventArgs("DeckOptions");

        internal static readonly PropertyChangedEventArgs Decks = new PropertyChangedEventArgs("Decks");

        internal static readonly PropertyChangedEventArgs DeckSearchString = new PropertyChangedEventArgs("DeckSearchString");

        internal static readonly PropertyChangedEventArgs DecksTab = new PropertyChangedEventArgs("DecksTab");

        internal static readonly PropertyChangedEventArgs DetailViewModel = new PropertyChangedEventArgs("DetailViewModel");

        internal static readonly PropertyChangedEventArgs DisableButtons = new PropertyChangedEventArgs("DisableButtons");

        internal static readonly PropertyChangedEventArgs DueDate = new PropertyChangedEventArgs("DueDate");

        internal static readonly PropertyChangedEventArgs DueDateDouble = new PropertyChangedEventArgs("DueDateDouble");

        internal static readonly PropertyChangedEventArgs EditSnapshotClickCommand = new PropertyChangedEventArgs("EditSnapshotClickCommand");

        internal static readonly PropertyChangedEventArgs EditSnapshotCommand = new PropertyChangedEventArgs("EditSnapshotCommand");

        internal static readonly PropertyChangedEventArgs FileName = new PropertyChangedEventArgs("FileName");

        internal static readonly PropertyChangedEventArgs HasAnnotations = new PropertyChangedEventArgs("HasAnnotations");

        internal static readonly PropertyChangedEventArgs HasItems = new PropertyChangedEventArgs("HasItems");

        internal static readonly PropertyChangedEventArgs HasNotes = new PropertyChangedEventArgs("HasNotes");

        internal static readonly PropertyChangedEventArgs HasScribles = new PropertyChangedEventArgs("HasScribles");

        internal static readonly PropertyChangedEventArgs HasTags = new PropertyChangedEventArgs("HasTags");

        internal static readonly PropertyChangedEventArgs HasTodos = new PropertyChangedEventArgs("HasTodos");

        internal static readonly PropertyChangedEventArgs HeartCommand = new PropertyChangedEventArgs("HeartCommand");

        internal static readonly PropertyChangedEventArgs HeartToolSelected = new PropertyChangedEventArgs("HeartToolSelected");

        internal static readonly PropertyChangedEventArgs Height = new PropertyChangedEventArgs("Height");

        internal static readonly PropertyChangedEventArgs HideNetworkInfo = new PropertyChangedEventArgs("HideNetworkInfo");

        internal static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");

        internal static readonly PropertyChangedEventArgs ImageHeight = new PropertyChangedEventArgs("ImageHeight");

        internal static readonly PropertyChangedEventArgs ImagePath = new PropertyChangedEventArgs("ImagePath");

        internal static readonly PropertyChangedEventArgs ImageWidth = new PropertyChangedEventArgs("ImageWidth");

        internal static readonly PropertyChangedEventArgs Index = new PropertyChangedEventArgs("Index");

        internal static readonly PropertyChangedEventArgs InfoParameter = new PropertyChangedEventArgs("InfoParameter");

        internal static readonly PropertyChangedEventArgs IsActive = new PropertyChangedEventArgs("IsActive");

        internal static readonly PropertyChangedEventArgs IsAddTag = new PropertyChangedEventArgs("IsAddTag");

        internal static readonly PropertyChangedEventArgs IsEmpty = new PropertyChangedEventArgs("IsEmpty");

        internal static readonly PropertyChangedEventArgs IsInSnapshotMultiSelectionMode = new PropertyChangedEventArgs("IsInSnapshotMultiSelectionMode");

        internal static readonly PropertyChangedEventArgs IsListView = new PropertyChangedEventArgs("IsListView");

        internal static readonly PropertyChangedEventArgs IsLoading = new PropertyChangedEventArgs("IsLoading");

        internal static readonly PropertyChangedEventArgs IsMovable = new PropertyChangedEventArgs("IsMovable");

        internal static readonly PropertyChangedEventArgs IsNewItem = new PropertyChangedEventArgs("IsNewItem");

        internal static readonly PropertyChangedEventArgs IsPlayerMinimized = new PropertyChangedEventArgs("IsPlayerMinimized");

        internal static readonly PropertyChangedEventArgs IsSelected = new PropertyChangedEventArgs("IsSelected");

        internal static readonly PropertyChangedEventArgs IsShowingSnapshotPreview = new PropertyChangedEventArgs("IsShowingSnapshotPreview");

        internal static readonly PropertyChangedEventArgs IsSnapshotCollectionViewVisible = new PropertyChangedEventArgs("IsSnapshotCollectionViewVisible");

        internal static readonly PropertyChangedEventArgs IsTakingSnapshot = new PropertyChangedEventArgs("IsTakingSnapshot");

        internal static readonly PropertyChangedEventArgs IsUpdated = new PropertyChangedEventArgs("IsUpdated");

        internal static readonly PropertyChangedEventArgs IsZoomEnabled = new PropertyChangedEventArgs("IsZoomEnabled");

        internal static readonly PropertyChangedEventArgs Items = new PropertyChangedEventArgs("Items");

        internal static readonly PropertyChangedEventArgs LabelAddBlancoPage = new PropertyChangedEventArgs("LabelAddBlancoPage");

        internal static readonly PropertyChangedEventArgs LabelUploadFiles = new PropertyChangedEventArgs("LabelUploadFiles");

        internal static readonly PropertyChangedEventArgs LastTakenSnapshot = new PropertyChangedEventArgs("LastTakenSnapshot");

        internal static readonly PropertyChangedEventArgs LiveStreamScreenState = new PropertyChangedEventArgs("LiveStreamScreenState");

        internal static readonly PropertyChangedEventArgs MainViewModel = new PropertyChangedEventArgs("MainViewModel");

        internal static readonly PropertyChangedEventArgs MarkerCommand = new PropertyChangedEventArgs("MarkerCommand");

        internal static readonly PropertyChangedEventArgs MarkerToolSelected = new PropertyChangedEventArgs("MarkerToolSelected");

        internal static readonly PropertyChangedEventArgs MaxLength = new PropertyChangedEventArgs("MaxLength");

        internal static readonly PropertyChangedEventArgs MultiSelectionCountTitle = new PropertyChangedEventArgs("MultiSelectionCountTitle");

        internal static readonly PropertyChangedEventArgs Name = new PropertyChangedEventArgs("Name");

        internal static readonly PropertyChangedEventArgs NewName = new PropertyChangedEventArgs("NewName");

        internal static readonly PropertyChangedEventArgs NoDecks = new PropertyChangedEventArgs("NoDecks");

        internal static readonly PropertyChangedEventArgs NoTagsCreatedYet = new PropertyChangedEventArgs("NoTagsCreatedYet");

        internal static readonly PropertyChangedEventArgs Number = new PropertyChangedEventArgs("Number");

        internal static readonly PropertyChangedEventArgs OnActive = new PropertyChangedEventArgs("OnActive");

        internal static readonly PropertyChangedEventArgs OnDeckSelected = new PropertyChangedEventArgs("OnDeckSelected");

        internal static readonly PropertyChangedEventArgs PageChangedCommand = new PropertyChangedEventArgs("PageChangedCommand");

        internal static readonly PropertyChangedEventArgs PageType = new PropertyChangedEventArgs("PageType");

        internal static readonly PropertyChangedEventArgs PDFExport = new PropertyChangedEventArgs("PDFExport");

        internal static readonly PropertyChangedEventArgs PenCommand = new PropertyChangedEventArgs("PenCommand");

        internal static readonly PropertyChangedEventArgs PenThicknessSelectedCommand = new PropertyChangedEventArgs("PenThicknessSelectedCommand");

        internal static readonly PropertyChangedEventArgs PenToolSelected = new PropertyChangedEventArgs("PenToolSelected");

        internal static readonly PropertyChangedEventArgs Placeholder = new PropertyChangedEventArgs("Placeholder");

        internal static readonly PropertyChangedEventArgs PopoverShouldClose = new PropertyChangedEventArgs("PopoverShouldClose");

        internal static readonly PropertyChangedEventArgs RectangleCommand = new PropertyChangedEventArgs("RectangleCommand");

        internal static readonly PropertyChangedEventArgs RectangleToolSelected = new PropertyChangedEventArgs("RectangleToolSelected");

        internal static readonly PropertyChangedEventArgs RedoCommand = new PropertyChangedEventArgs("RedoCommand");

        internal static readonly PropertyChangedEventArgs RedoEnabled = new PropertyChangedEventArgs("RedoEnabled");

        internal static readonly PropertyChangedEventArgs ReferenceHeight = new PropertyChangedEventArgs("ReferenceHeight");

        internal static readonly PropertyChangedEventArgs ReferenceWidth = new PropertyChangedEventArgs("ReferenceWidth");

        internal static readonly PropertyChangedEventArgs RelationId = new PropertyChangedEventArgs("RelationId");

        internal static readonly PropertyChangedEventArgs RelationID = new PropertyChangedEventArgs("RelationID");

        internal static readonly PropertyChangedEventArgs RemoveMacCommand = new PropertyChangedEventArgs("RemoveMacCommand");

        internal static readonly PropertyChangedEventArgs RemovePdfCommand = new PropertyChangedEventArgs("RemovePdfCommand");

        internal static readonly PropertyChangedEventArgs RenameFolderCommand = new PropertyChangedEventArgs("RenameFolderCommand");

        internal static readonly PropertyChangedEventArgs SaveSnapshotOrderCommand = new PropertyChangedEventArgs("SaveSnapshotOrderCommand");

        internal static readonly PropertyChangedEventArgs ScreenState = new PropertyChangedEventArgs("ScreenState");

        internal static readonly PropertyChangedEventArgs ScrollToBottom = new PropertyChangedEventArgs("ScrollToBottom");

        internal static readonly PropertyChangedEventArgs SearchTab = new PropertyChangedEventArgs("SearchTab");

        internal static readonly PropertyChangedEventArgs SelectAllSnapshotCommand = new PropertyChangedEventArgs("SelectAllSnapshotCommand");

        internal static readonly PropertyChangedEventArgs SelectedAnnotation = new PropertyChangedEventArgs("SelectedAnnotation");

        internal static readonly PropertyChangedEventArgs SelectedAnnotationDueDate = new PropertyChangedEventArgs("SelectedAnnotationDueDate");

        internal static readonly PropertyChangedEventArgs SelectedCategoryIndex = new PropertyChangedEventArgs("SelectedCategoryIndex");

        internal static readonly PropertyChangedEventArgs SelectedCategoryValue = new PropertyChangedEventArgs("SelectedCategoryValue");

        internal static readonly PropertyChangedEventArgs SelectedColor = new PropertyChangedEventArgs("SelectedColor");

        internal static readonly PropertyChangedEventArgs SelectedDeck = new PropertyChangedEventArgs("SelectedDeck");

        internal static readonly PropertyChangedEventArgs SelectedDeckIndex = new PropertyChangedEventArgs("SelectedDeckIndex");

        internal static readonly PropertyChangedEventArgs SelectedDueDate = new PropertyChangedEventArgs("SelectedDueDate");

        internal static readonly PropertyChangedEventArgs SelectedCategory = new PropertyChangedEventArgs("SelectedCategory");

        internal static readonly PropertyChangedEventArgs SelectedLineThickness = new PropertyChangedEventArgs("SelectedLineThickness");

        internal static readonly PropertyChangedEventArgs SelectedSnapshot = new PropertyChangedEventArgs("SelectedSnapshot");

        internal static readonly PropertyChangedEventArgs SelectedTabIndex = new PropertyChangedEventArgs("SelectedTabIndex");

        internal static readonly PropertyChangedEventArgs SelectedTags = new PropertyChangedEventArgs("SelectedTags");

        internal static readonly PropertyChangedEventArgs SettingsTab = new PropertyChangedEventArgs("SettingsTab");

        internal static readonly PropertyChangedEventArgs ShoudClosePopover = new PropertyChangedEventArgs("ShoudClosePopover");

        internal static readonly PropertyChangedEventArgs ShouldHideConnectingMessage = new PropertyChangedEventArgs("ShouldHideConnectingMessage");

        internal static readonly PropertyChangedEventArgs ShouldSave = new PropertyChangedEventArgs("ShouldSave");

        internal static readonly PropertyChangedEventArgs ShowAllAnnotations = new PropertyChangedEventArgs("ShowAllAnnotations");

        internal static readonly PropertyChangedEventArgs ShowConnectionWarning = new PropertyChangedEventArgs("ShowConnectionWarning");

        internal static readonly PropertyChangedEventArgs ShowGalleryClickCommand = new PropertyChangedEventArgs("ShowGalleryClickCommand");

        internal static readonly PropertyChangedEventArgs ShowGalleryCommand = new PropertyChangedEventArgs("ShowGalleryCommand");

        internal static readonly PropertyChangedEventArgs ShowHideCommand = new PropertyChangedEventArgs("ShowHideCommand");

        internal static readonly PropertyChangedEventArgs ShowOrHideButtonOverlayCommand = new PropertyChangedEventArgs("ShowOrHideButtonOverlayCommand");

        internal static readonly PropertyChangedEventArgs ShowOrHideLoading = new PropertyChangedEventArgs("ShowOrHideLoading");

        internal static readonly PropertyChangedEventArgs ShowOrHideSnapshotTabbarCommand = new PropertyChangedEventArgs("ShowOrHideSnapshotTabbarCommand");

        internal static readonly PropertyChangedEventArgs ShowTools = new PropertyChangedEventArgs("ShowTools");

        internal static readonly PropertyChangedEventArgs SkiaView = new PropertyChangedEventArgs("SkiaView");

        internal static readonly PropertyChangedEventArgs Snapshot = new PropertyChangedEventArgs("Snapshot");

        internal static readonly PropertyChangedEventArgs SnapshotId = new PropertyChangedEventArgs("SnapshotId");

        internal static readonly PropertyChangedEventArgs SnapshotMultiSelectionButtonIsEnabled = new PropertyChangedEventArgs("SnapshotMultiSelectionButtonIsEnabled");

        internal static readonly PropertyChangedEventArgs SnapshotMultiSelectionCount = new PropertyChangedEventArgs("SnapshotMultiSelectionCount");

        internal static readonly PropertyChangedEventArgs Snapshots = new PropertyChangedEventArgs("Snapshots");

        internal static readonly PropertyChangedEventArgs SnapShots = new PropertyChangedEventArgs("SnapShots");

        internal static readonly PropertyChangedEventArgs SnapshotTakenAt = new PropertyChangedEventArgs("SnapshotTakenAt");

        internal static readonly PropertyChangedEventArgs SnapshotTakenAtDouble = new PropertyChangedEventArgs("SnapshotTakenAtDouble");

        internal static readonly PropertyChangedEventArgs StarCommand = new PropertyChangedEventArgs("StarCommand");

        internal static readonly PropertyChangedEventArgs StarToolSelected = new PropertyChangedEventArgs("StarToolSelected");

        internal static readonly PropertyChangedEventArgs TabItems = new PropertyChangedEventArgs("TabItems");

        internal static readonly PropertyChangedEventArgs Tag = new PropertyChangedEventArgs("Tag");

        internal static readonly PropertyChangedEventArgs TagId = new PropertyChangedEventArgs("TagId");

        internal static readonly PropertyChangedEventArgs TagID = new PropertyChangedEventArgs("TagID");

        internal static readonly PropertyChangedEventArgs TagSelectedCommand = new PropertyChangedEventArgs("TagSelectedCommand");

        internal static readonly PropertyChangedEventArgs TagTextChangedCommand = new PropertyChangedEventArgs("TagTextChangedCommand");

        internal static readonly PropertyChangedEventArgs TagType = new PropertyChangedEventArgs("TagType");

        internal static readonly PropertyChangedEventArgs ThumbImagePath = new PropertyChangedEventArgs("ThumbImagePath");

        internal static readonly PropertyChangedEventArgs Thumbnail = new PropertyChangedEventArgs("Thumbnail");

        internal static readonly PropertyChangedEventArgs Title = new PropertyChangedEventArgs("Title");

        internal static readonly PropertyChangedEventArgs TodoTab = new PropertyChangedEventArgs("TodoTab");

        internal static readonly PropertyChangedEventArgs TxtAddDueDate = new PropertyChangedEventArgs("TxtAddDueDate");

        internal static readonly PropertyChangedEventArgs TxtAddItem = new PropertyChangedEventArgs("TxtAddItem");

        internal static readonly PropertyChangedEventArgs TxtAddItemEmptyAlertMessage = new PropertyChangedEventArgs("TxtAddItemEmptyAlertMessage");

        internal static readonly PropertyChangedEventArgs TxtAddItemPlaceholder = new PropertyChangedEventArgs("TxtAddItemPlaceholder");

        internal static readonly PropertyChangedEventArgs TxtAddItemTitle = new PropertyChangedEventArgs("TxtAddItemTitle");

        internal static readonly PropertyChangedEventArgs TxtEmptyStateText = new PropertyChangedEventArgs("TxtEmptyStateText");

        internal static readonly PropertyChangedEventArgs TxtSelectedFolderName = new PropertyChangedEventArgs("TxtSelectedFolderName");

        internal static readonly PropertyChangedEventArgs TxtTitle = new PropertyChangedEventArgs("TxtTitle");

        internal static readonly PropertyChangedEventArgs Type = new PropertyChangedEventArgs("Type");

        internal static readonly PropertyChangedEventArgs UndoCommand = new PropertyChangedEventArgs("UndoCommand");

        internal static readonly PropertyChangedEventArgs UndoEnabled = new PropertyChangedEventArgs("UndoEnabled");

        internal static readonly PropertyChangedEventArgs UpdateSnapshot = new PropertyChangedEventArgs("UpdateSnapshot");

        internal static readonly PropertyChangedEventArgs UpdateSnapshotMultiSelectionCountCommand = new PropertyChangedEventArgs("UpdateSnapshotMultiSelectionCountCommand");

        internal static readonly PropertyChangedEventArgs UserId = new PropertyChangedEventArgs("UserId");

        internal static readonly PropertyChangedEventArgs UseSelectedDeck = new PropertyChangedEventArgs("UseSelectedDeck");

        internal static readonly PropertyChangedEventArgs Value = new PropertyChangedEventArgs("Value");

        internal static readonly PropertyChangedEventArgs ViewModel = new PropertyChangedEventArgs("ViewModel");

        internal static readonly PropertyChangedEventArgs VisibleSnapshotIndex = new PropertyChangedEventArgs("VisibleSnapshotIndex");

        internal static readonly PropertyChangedEventArgs Width = new PropertyChangedEventArgs("Width");

        internal static readonly PropertyChangedEventArgs WithoutAnnotationImagePath = new PropertyChangedEventArgs("WithoutAnnotationImagePath");

        internal static readonly PropertyChangedEventArgs X = new PropertyChangedEventArgs("X");

        internal static readonly PropertyChangedEventArgs Y = new PropertyChangedEventArgs("Y");
    }
}
