// Resource ids of the app, in Xamarin's Resource.designer.cs form. Kept by hand in step with Resources/:
// every <string name> in values/*.xml is a Resource.String const, every layout/<name>.xml a Resource.Layout
// const, every menu/<name>.xml a Resource.Menu const, and every "@+id/name" in a layout or menu (and each
// <item type="id"> in values/ids.xml) a Resource.Id const. A new entry takes the next free value of its class.
namespace Stregkodescanner
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int mainToolBar = 0x7f080000;
			public const int lblTotal = 0x7f080001;
			public const int listView1 = 0x7f080002;
			public const int btnScan = 0x7f080003;
			public const int btnShowInternalList = 0x7f080004;
			public const int btnExit = 0x7f080005;
			public const int toolbar = 0x7f080006;
			public const int lblTotalPrice = 0x7f080007;
			public const int autocomplete = 0x7f080008;
			public const int btnGoToLines = 0x7f080009;
			public const int txtScanned = 0x7f08000a;
			public const int edtBarcode = 0x7f08000b;
			public const int txtProductItemName = 0x7f08000c;
			public const int txtAmount = 0x7f08000d;
			public const int btnAbort = 0x7f08000e;
			public const int btnEndScanning = 0x7f08000f;
			public const int btnNext = 0x7f080010;
			public const int topAppToolbar = 0x7f080011;
			public const int journalSelectionList = 0x7f080012;
			public const int tvItemNumber = 0x7f080013;
			public const int tvNumberType = 0x7f080014;
			public const int tvName = 0x7f080015;
			public const int swipe = 0x7f080016;
			public const int removeBtn = 0x7f080017;
			public const int TrashIcon = 0x7f080018;
			public const int num_product = 0x7f080019;
			public const int name_product = 0x7f08001a;
			public const int qty_product = 0x7f08001b;
			public const int action_showInternalList = 0x7f08001c;
			public const int action_loadInternalList = 0x7f08001d;
			public const int journalManualModeOption = 0x7f08001e;
			public const int journalPostModeOption = 0x7f08001f;
			public const int btnRemoveLine = 0x7f080020;
			public const int edtUsername = 0x7f080021;
			public const int edtPassword = 0x7f080022;
			public const int btnLogin = 0x7f080023;
			public const int btnOffline = 0x7f080024;
			public const int btnSettings = 0x7f080025;
			public const int companyList = 0x7f080026;
			public const int btnStart = 0x7f080027;
			public const int btnOrders = 0x7f080028;
			public const int orderList = 0x7f08002a;
			public const int projectList = 0x7f08002b;
			public const int edtMode = 0x7f08002c;
			public const int edtPriceMode = 0x7f08002d;
			public const int edtOfflineToEmail = 0x7f08002e;
			public const int btnUseScanHardware = 0x7f08002f;
			public const int btnInventoryUseWarehouse = 0x7f080030;
			public const int btnInventoryUseLocation = 0x7f080031;
			public const int btnSaveSettings = 0x7f080032;

			private Id()
			{
			}
		}

		public partial class Layout
		{
			public const int ScanList = 0x7f0b0000;
			public const int activity_customerselection = 0x7f0b0001;
			public const int fragment_hardwarescan = 0x7f0b0002;
			public const int fragment_productamount = 0x7f0b0003;
			public const int inventory_journal_selection_layout = 0x7f0b0004;
			public const int listview_sale_item = 0x7f0b0005;
			public const int listview_sale_newitem = 0x7f0b0006;
			public const int activity_login = 0x7f0b0007;
			public const int order_selection_layout = 0x7f0b0008;
			public const int project_selection_layout = 0x7f0b0009;
			public const int activity_settings = 0x7f0b000a;

			private Layout()
			{
			}
		}

		public partial class Menu
		{
			public const int editscan_menu = 0x7f0d0000;
			public const int toolbar = 0x7f0d0001;

			private Menu()
			{
			}
		}

		public partial class String
		{
			public const int warning = 0x7f0f0000;
			public const int NONE = 0x7f0f0001;
			public const int OK = 0x7f0f0002;
			public const int CANCEL = 0x7f0f0003;
			public const int ABORT = 0x7f0f0004;
			public const int RETRY = 0x7f0f0005;
			public const int IGNORE = 0x7f0f0006;
			public const int YES = 0x7f0f0007;
			public const int NO = 0x7f0f0008;
			public const int selectCustomer = 0x7f0f0009;
			public const int logOut = 0x7f0f000a;
			public const int doYouWanToLogOut = 0x7f0f000b;
			public const int noDebtorSelected = 0x7f0f000c;
			public const int pleaseSelectADebtor = 0x7f0f000d;
			public const int customerNotFound = 0x7f0f000e;
			public const int TeltInventoryCount = 0x7f0f000f;
			public const int NoWarehouse = 0x7f0f0010;
			public const int journalPostMode = 0x7f0f0011;
			public const int QuitLogOutQuestion = 0x7f0f0012;
			public const int LogoutWarning = 0x7f0f0013;
			public const int OvfpostingProgressTitle = 0x7f0f0014;
			public const int OvfpostingErrorTitle = 0x7f0f0015;
			public const int gotNoAmount = 0x7f0f0016;
			public const int youNeedToEnterTheAmount = 0x7f0f0017;
			public const int scanTitle = 0x7f0f0018;
			public const int loadDebtorMessage = 0x7f0f0019;
			public const int loadingItemsMessage = 0x7f0f001a;
			public const int loadingScansMessage = 0x7f0f001b;
			public const int scanModeOffline = 0x7f0f001c;
			public const int exitConfirm_Title = 0x7f0f001d;
			public const int exitConfirm_Message = 0x7f0f001e;
			public const int notFoundStock_Title = 0x7f0f001f;
			public const int notFoundStock_Message = 0x7f0f0020;
			public const int scanLocation_Title = 0x7f0f0021;
			public const int scanLocation_Message = 0x7f0f0022;
			public const int completeConfirm_Title = 0x7f0f0023;
			public const int completeConfirm_Message = 0x7f0f0024;
			public const int missingOfflineEmailAddress_title = 0x7f0f0025;
			public const int missingOfflineEmailAddress_body = 0x7f0f0026;
			public const int scanCompleted_Title = 0x7f0f0027;
			public const int scanCompleted_Project_Message = 0x7f0f0028;
			public const int scanCompleted_Completed_Message = 0x7f0f0029;
			public const int scanCompleted_Updated_Message = 0x7f0f002a;
			public const int scanCompleted_InventoryList = 0x7f0f002b;
			public const int scanFailed_Title = 0x7f0f002c;
			public const int scanFailed_ProjectNotLoaded_Message = 0x7f0f002d;
			public const int scanFailed_Project_Message = 0x7f0f002e;
			public const int scanFailed_Message = 0x7f0f002f;
			public const int scanFailed_InventoryList = 0x7f0f0030;
			public const int abortScan_Title = 0x7f0f0031;
			public const int abortScan_Message = 0x7f0f0032;
			public const int totalPriceLabel = 0x7f0f0033;
			public const int loginAlreadyLoggedInTitle = 0x7f0f0034;
			public const int loginAlreadyLoggedInMessage = 0x7f0f0035;
			public const int loginTitle = 0x7f0f0036;
			public const int loginFailed_Title = 0x7f0f0037;
			public const int loginFailed_Message = 0x7f0f0038;
			public const int selectCompany = 0x7f0f0039;
			public const int selectOrder = 0x7f0f003a;
			public const int selectProject = 0x7f0f003b;
			public const int settingsTitle = 0x7f0f003c;
			public const int settingUseScanHardware = 0x7f0f003d;
			public const int settingInventoryUseWarehouse = 0x7f0f003e;
			public const int settingInventoryUseLocation = 0x7f0f003f;
			public const int noEmployeeTitle = 0x7f0f0040;
			public const int noEmployeeMessage = 0x7f0f0041;

			private String()
			{
			}
		}
	}
}
