/*
 * Shows the devices reported by MelvatecModInt in a sortable list inside a docked container and
 * lets the user pick one or act on it. A one-second timer polls DeviceListChanged and refreshes
 * the rows in place. A column click re-reads the list in a new order and rebuilds it. Both keep
 * the rows in the same order as the devices list, which the selection lookups index into. The
 * context menu switches the selected device between boot and normal mode, loads firmware or
 * exports a description file, and a modal dialog then follows the export with a background worker
 * that polls transfer progress. A double-click passes the selected handle and info to the callback
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ElroRel
{
	class DeviceSelectPanel : ContainerControl
	{
		/// <summary>
		/// Callback run on double-click with the selected device handle, or
		/// MelvatecModInt.DEVICE_ID_NONE when nothing is selected, and the matching device info
		/// (the first device's info when nothing is selected).
		/// </summary>
		public delegate void SelectDeviceFunc(int selectedDevice, MelvatecModInt.DEV_INFO_TYPE devInfo);
		
		/// <summary>
		/// Return codes of the export calls, numbered 0 to 7 in this order; FeedbackMsgExportFile
		/// casts a short to this enum and uses the value as a row index into KLA_RET_STRING, so
		/// both must keep the same order.
		/// </summary>
		private enum KLA_RET_TYPE
		{
			KLA_RET_NOK = 0,												//when called function failed
			KLA_RET_OK,														//when called function was successfull
			KLA_RET_INVALID_HANDLE,											//wrong handle
			KLA_RET_INVALID_PARAMETER,										//invalid parameter
			KLA_RET_TIMEOUT,												//timeout occured, function failed
			KLA_RET_INVALID_PIC,											//wrong PIC type detected at unit
			KLA_RET_INVALID_HEX_FILE,										//selected hexfile does not belong to PIC
			KLA_RET_VERIFY_ERROR,											//data in device are corrupt, tried to delete after verify->nok
		}
		
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader colCounter;
		private System.Windows.Forms.ColumnHeader colInterface;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colSig;
		private System.Windows.Forms.ColumnHeader colSerNu;
		private System.Windows.Forms.ColumnHeader colSwVer;
		private System.Windows.Forms.ColumnHeader colHwVer;
		private System.Windows.Forms.ColumnHeader colCanId;
		private System.Windows.Forms.ColumnHeader colComment;
		private System.Windows.Forms.ColumnHeader colState;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem normalModeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem loadFirmwareToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem bootModeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// True while UpdateDeviceList runs; listView1_ColumnClick ignores header clicks while it
		/// is set.
		/// </summary>
		private bool updateList;
		private List<DeviceItem> devices = new List<DeviceItem>();
		/// <summary>
		/// Current sort column and one direction flag per sort column, loaded from KlaSettings;
		/// listView1_ColumnClick flips the flag of the clicked column and writes both back, and
		/// UpdateDeviceList reuses them so a timed refresh keeps the chosen order.
		/// </summary>
		private int oldSortDecision = KlaSettings.GetInstance().SortColumn;
		private bool oldSortOrder_0 = KlaSettings.GetInstance().SortOrder_0;
		private bool oldSortOrder_1 = KlaSettings.GetInstance().SortOrder_1;
		private bool oldSortOrder_2 = KlaSettings.GetInstance().SortOrder_2;
		private bool oldSortOrder_3 = KlaSettings.GetInstance().SortOrder_3;
		private bool oldSortOrder_4 = KlaSettings.GetInstance().SortOrder_4;
		private bool oldSortOrder_5 = KlaSettings.GetInstance().SortOrder_5;
		private bool oldSortOrder_6 = KlaSettings.GetInstance().SortOrder_6;
		private bool oldSortOrder_7 = KlaSettings.GetInstance().SortOrder_7;
		private bool oldSortOrder_8 = KlaSettings.GetInstance().SortOrder_8;
		/// <summary>
		/// Set to true for the duration of each timer1_Tick and exposed through
		/// CriticalSectionTimer1.
		/// </summary>
		private bool criticalSectionTimer1;
		/// <summary>
		/// Index and handle of the selected row, cached on selection change and when the context
		/// menu opens; the menu handlers act on these cached values rather than reading the list
		/// again.
		/// </summary>
		private int selectedIdx;
		private int selectedHandle;
		private SelectDeviceFunc selectDevice;
		/// <summary>
		/// Text of the export sub-item that was clicked; it picks the file extension and appears in
		/// the progress dialog texts.
		/// </summary>
		private string exportType;
		/// <summary>
		/// One row per KLA_RET_TYPE value, read with column 0 to name the code in export messages.
		/// </summary>
		private string[,] KLA_RET_STRING = {
			{"KLA_RET_NOK"},
			{"KLA_RET_OK"},
			{"KLA_RET_INVALID_HANDLE"},
			{"KLA_RET_INVALID_PARAMETER"},
			{"KLA_RET_TIMEOUT"},
			{"KLA_RET_INVALID_PIC"},
			{"KLA_RET_INVALID_HEX_FILE"},
			{"KLA_RET_VERIFY_ERROR"}
		};
		/// <summary>
		/// Controls and worker of the export progress dialog; ShowProgress creates new ones for
		/// each export. prog_Error is set by the worker when the device reports -1 and cleared when
		/// the worker completes.
		/// </summary>
		private ProgressBar prog_Bar;
		private Form prog_Form;
		private BackgroundWorker bgWorker;
		private System.Windows.Forms.Label prog_Label;
		private System.Windows.Forms.Button prog_Button_OK;
		private System.Windows.Forms.Button prog_Button_Cancel;
		private bool prog_Error;
		
		/// <summary>
		/// InitializeComponent must run first because it creates the headers and menu items whose
		/// texts are replaced here with localized strings. The list is filled once before the timer
		/// starts, so later refreshes happen only when a change is reported.
		/// </summary>
		public DeviceSelectPanel(SelectDeviceFunc selectDevice)
		{
			InitializeComponent();
			this.selectDevice = selectDevice;
			
			Text = Txt.GetText("Tk:ElroRel:TITLE_SELECT_DEVICE");

			colCounter.Text   = "#";
			colInterface.Text = Txt.GetText("Tk:ElroRel:MODSEL_INT");
			colName.Text      = Txt.GetText("Tk:ElroRel:MODSEL_NAME");
			colSig.Text       = Txt.GetText("Tk:ElroRel:MODSEL_SIGNATURE");
			colSerNu.Text     = Txt.GetText("Tk:ElroRel:MODSEL_SERNU");
			colSwVer.Text     = Txt.GetText("Tk:ElroRel:MODSEL_SWVER");
			colHwVer.Text     = Txt.GetText("Tk:ElroRel:MODSEL_HWVER");
			colCanId.Text     = Txt.GetText("Tk:ElroRel:MODSEL_CANID");
			colComment.Text   = Txt.GetText("Tk:ElroRel:MODSEL_IPADDRESS");
			colState.Text     = Txt.GetText("Tk:ElroRel:MODSEL_STATUS");
			
			// Items 0, 1 and 2 are normal mode, boot mode and load firmware in the order
			// InitializeComponent adds them; the export item at index 3 keeps its designer text.
			contextMenuStrip1.Items[0].Text = Txt.GetText("Tk:ElroRel:MODSEL_NORMAL");
			contextMenuStrip1.Items[1].Text = Txt.GetText("Tk:ElroRel:MODSEL_BOOT");
			contextMenuStrip1.Items[2].Text = Txt.GetText("Tk:ElroRel:MODSEL_LOAD");
			
			updateList = false;
			
			UpdateDeviceList();

			timer1.Start();

			CriticalSectionTimer1 = false;
		}

		/// <summary>
		/// Control.DoubleBuffered is not public, so it is looked up with non-public instance
		/// binding flags and set by reflection on the given control.
		/// </summary>
		public static void SetDoubleBuffering(System.Windows.Forms.Control control, bool value) {
			System.Reflection.PropertyInfo controlProperty = typeof(System.Windows.Forms.Control)
				.GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			controlProperty.SetValue(control, value, null);
		}				

		/// <summary>
		/// Builds the list view with its ten columns, the context menu and a timer ticking every
		/// 1000 ms. The export submenu is built from KlaSettings at run time: one sub-item per
		/// DBCOption setting up to DBCOptionsCounter, stopping at the first empty type string,
		/// which is never added to the menu. Every sub-item shares exportToolStripMenuItem_Click,
		/// which tells them apart by their text.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.listView1 = new System.Windows.Forms.ListView();
			this.colCounter = new System.Windows.Forms.ColumnHeader();
			this.colInterface = new System.Windows.Forms.ColumnHeader();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colSig = new System.Windows.Forms.ColumnHeader();
			this.colSerNu = new System.Windows.Forms.ColumnHeader();
			this.colSwVer = new System.Windows.Forms.ColumnHeader();
			this.colHwVer = new System.Windows.Forms.ColumnHeader();
			this.colCanId = new System.Windows.Forms.ColumnHeader();
			this.colComment = new System.Windows.Forms.ColumnHeader();
			this.colState = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.normalModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.bootModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.loadFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colCounter,
			this.colInterface,
			this.colName,
			this.colSig,
			this.colSerNu,
			this.colSwVer,
			this.colHwVer,
			this.colCanId,
			this.colComment,
			this.colState});
			this.listView1.ContextMenuStrip = this.contextMenuStrip1;
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(12, 12);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(678, 342);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
			this.listView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView1_SelectionChanged);
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			SetDoubleBuffering(listView1, true);
			// 
			// colCounter
			// 
			this.colCounter.Text = "#";
			this.colCounter.Width = 30;
			// 
			// colInterface
			// 
			this.colInterface.Text = "Int";
			this.colInterface.Width = 175;
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 164;
			// 
			// colSig
			// 
			this.colSig.Text = "Signatur";
			this.colSig.Width = 75;
			// 
			// colSerNu
			// 
			this.colSerNu.Text = "SerNu";
			this.colSerNu.Width = 50;
			// 
			// colSwVer
			// 
			this.colSwVer.Text = "SwVer";
			this.colSwVer.Width = 50;
			// 
			// colHwVer
			// 
			this.colHwVer.Text = "HwVer";
			this.colHwVer.Width = 50;
			// 
			// colCanId
			// 
			this.colCanId.Text = "CANId";
			this.colCanId.Width = 55;
			// 
			// colComment
			// 
			this.colComment.Text = "Comment";
			this.colComment.Width = 180;
			// 
			// colState
			// 
			this.colState.Text = "Devicemode/Status";
			this.colState.Width = 180;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.normalModeToolStripMenuItem,
			this.bootModeToolStripMenuItem,
			this.loadFirmwareToolStripMenuItem,
			this.exportToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(154, 92);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// normalModeToolStripMenuItem
			// 
			this.normalModeToolStripMenuItem.Name = "normalModeToolStripMenuItem";
			this.normalModeToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
			this.normalModeToolStripMenuItem.Text = "Normal mode";
			this.normalModeToolStripMenuItem.Click += new System.EventHandler(this.normalModeToolStripMenuItem_Click);
			// 
			// loadFirmwareToolStripMenuItem
			// 
			this.loadFirmwareToolStripMenuItem.Name = "loadFirmwareToolStripMenuItem";
			this.loadFirmwareToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
			this.loadFirmwareToolStripMenuItem.Text = "Load firmware";
			this.loadFirmwareToolStripMenuItem.Click += new System.EventHandler(this.loadFirmwareToolStripMenuItem_Click);
			// 
			// exportToolStripMenuItem
			// 
			this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			this.exportToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
			this.exportToolStripMenuItem.Text = "Export";
			
			List<ToolStripMenuItem> exportDBC_t = new List<ToolStripMenuItem>();
			string exportString = "";
			
			for(int i = 0; i < KlaSettings.GetInstance().DBCOptionsCounter; i++)
			{
				exportDBC_t.Add(new ToolStripMenuItem());
				exportDBC_t[i].Name = "exportOption_" + i;
				exportString = 
				KlaSettings.GetInstance().GetExportDBCType("DBCOption" + i.ToString());
				if (exportString.Equals(""))
				{
					//if DBCOption i not exist, then break out of for loop
					break;
				}
				exportDBC_t[i].Text = exportString;
				exportDBC_t[i].Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
				
				exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				                                               	exportDBC_t[i]});
			}
			
			// 
			// timer1
			// 
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// bootModeToolStripMenuItem
			// 
			this.bootModeToolStripMenuItem.Name = "bootModeToolStripMenuItem";
			this.bootModeToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
			this.bootModeToolStripMenuItem.Text = "Boot mode";
			this.bootModeToolStripMenuItem.Click += new System.EventHandler(this.bootModeToolStripMenuItem_Click);
			// 
			// FormSelectDevice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(692, 366);
			this.Controls.Add(this.listView1);
			this.Name = "FormSelectDevice";
			this.Text = "Select device";
			this.Dock = DockStyle.Fill;
			this.AutoScroll = true;
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Refreshes the rows from a freshly sorted device list without losing the selection. If
		/// the row count differs from the device count, the list is cleared and each row is
		/// appended; otherwise each row is compared column by column and replaced at the first
		/// differing text. Example: with 2 rows and 3 devices, the list is cleared, and the count
		/// check stays unequal for i = 0, 1 and 2 because it reaches 3 only after the last append,
		/// so all three rows are added.
		/// </summary>
		public void UpdateDeviceList() 
		{
			updateList = true;
			MelvatecModInt ModInt = MelvatecModInt.GetInstance();
			
			ListViewItem lvItem;

			// Picks the stored direction of the current sort column; a value matching no
			// Types.SORT_ constant leaves the direction false.
			bool sortOrder = false;
			int foundIdx = -1;
			switch(oldSortDecision)
			{
				case Types.SORT_INT: sortOrder = oldSortOrder_0;break;
				case Types.SORT_NAME: sortOrder = oldSortOrder_1;break;
				case Types.SORT_SIGNATUR: sortOrder = oldSortOrder_2;break;
				case Types.SORT_SERNU: sortOrder = oldSortOrder_3;break;
				case Types.SORT_SW: sortOrder = oldSortOrder_4;break;
				case Types.SORT_HW: sortOrder = oldSortOrder_5;break;
				case Types.SORT_CANID: sortOrder = oldSortOrder_6;break;
				case Types.SORT_COMMENT: sortOrder = oldSortOrder_7;break;
				case Types.SORT_STATUS: sortOrder = oldSortOrder_8;break;
			}
			
			devices = ModInt.ReadDeviceList(oldSortDecision, sortOrder);
			
			if (listView1.Items.Count != devices.Count)
			{
				System.Console.WriteLine("List clear");
				listView1.Items.Clear();
			}
			
			for(int i=0; i<devices.Count; ++i)
			{
				MelvatecModInt.DEV_INFO_TYPE dev = devices[i].device;

				string modStr = ModInt.GetModeString(dev.DevMode);
				string ipAdrStr = dev.GetComment();
				int counter = i+1;
				// The ten texts follow the column order; the counter is 1-based, and interface
				// type and name are shown in upper case.
				string[] strAr = new string[10]
				{
					counter.ToString(), 
					ModInt.GetIntTypeName(devices[i].handle).ToUpper(),
					dev.GetName().ToUpper(),
					Utils.ToHexString8(dev.Signatur),
					dev.serNu.ToString(), 
					dev.SwVer.ToString(), 
					dev.HwVer.ToString(),
					Utils.ToHexString4(dev.canId),
					ipAdrStr,
					modStr
				};
				// The row holding the previously selected handle is remembered so it can be
				// selected again after the rows move.
				if(selectedHandle == devices[i].handle)
				{
					foundIdx = i;
				}
				
				lvItem = new ListViewItem(strAr);

				if (listView1.Items.Count != devices.Count)
				{
					System.Console.WriteLine("Die Anzahl der Geräte hat sich geändert.");
					listView1.Items.Add(lvItem);
				}
				else
				{
					for (int j = 0; j < strAr.Length; j++)
					{
						if (!listView1.Items[i].SubItems[j].Text.Equals(lvItem.SubItems[j].Text))
						{
							System.Console.WriteLine("Gerät in der Liste wurde ersetzt.");
							listView1.Items[i] = lvItem;
							break; //if new column was replaced, stop for loop
						}
					}
				}
			}

			// Selecting the row raises listView1_SelectionChanged when the selection changes,
			// which updates the cached index for the row's new position.
			if(foundIdx != -1)
			{
				listView1.Items[foundIdx].Selected = true;
			}
			updateList = false;
		}

		void listView1_DoubleClick(object sender, EventArgs e)
		{
			ClosePanel();
		}

		/// <summary>
		/// Re-sorts on a header click, ignored while a refresh runs. The clicked column index
		/// becomes the sort key; if it matches a Types.SORT_ constant, that column's direction flag
		/// is flipped and saved, so repeated clicks alternate the order: a stored false becomes
		/// true on the first click and false on the second. Unlike UpdateDeviceList, the rows are
		/// cleared and rebuilt, and the column is saved as KlaSettings.SortColumn.
		/// </summary>
		void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (!updateList)
			{
				MelvatecModInt ModInt = MelvatecModInt.GetInstance();
				int count = 0;
				oldSortDecision = e.Column;
				bool sortOrder = false;
				switch(oldSortDecision)
				{
					case Types.SORT_INT:
						oldSortOrder_0 = !oldSortOrder_0;
						sortOrder = oldSortOrder_0;
						KlaSettings.GetInstance().SortOrder_0 = sortOrder;
						break;
					case Types.SORT_NAME:
						oldSortOrder_1 = !oldSortOrder_1;
						sortOrder = oldSortOrder_1;
						KlaSettings.GetInstance().SortOrder_1 = sortOrder;
						break;
					case Types.SORT_SIGNATUR:
						oldSortOrder_2 = !oldSortOrder_2;
						sortOrder = oldSortOrder_2;
						KlaSettings.GetInstance().SortOrder_2 = sortOrder;
						break;
					case Types.SORT_SERNU:
						oldSortOrder_3 = !oldSortOrder_3;
						sortOrder = oldSortOrder_3;
						KlaSettings.GetInstance().SortOrder_3 = sortOrder;
						break;
					case Types.SORT_SW:
						oldSortOrder_4 = !oldSortOrder_4;
						sortOrder = oldSortOrder_4;
						KlaSettings.GetInstance().SortOrder_4 = sortOrder;
						break;
					case Types.SORT_HW:
						oldSortOrder_5 = !oldSortOrder_5;
						sortOrder = oldSortOrder_5;
						KlaSettings.GetInstance().SortOrder_5 = sortOrder;
						break;
					case Types.SORT_CANID:
						oldSortOrder_6 = !oldSortOrder_6;
						sortOrder = oldSortOrder_6;
						KlaSettings.GetInstance().SortOrder_6 = sortOrder;
						break;
					case Types.SORT_COMMENT:
						oldSortOrder_7 = !oldSortOrder_7;
						sortOrder = oldSortOrder_7;
						KlaSettings.GetInstance().SortOrder_7 = sortOrder;
						break;
					case Types.SORT_STATUS:
						oldSortOrder_8 = !oldSortOrder_8;
						sortOrder = oldSortOrder_8;
						KlaSettings.GetInstance().SortOrder_8 = sortOrder;
						break;
				}
				
				devices = ModInt.ReadDeviceList(oldSortDecision, sortOrder);
				
				KlaSettings.GetInstance().SortColumn = oldSortDecision;
				
					listView1.Items.Clear();
				
					for(int i=0; i<devices.Count; ++i)
					{
						MelvatecModInt.DEV_INFO_TYPE dev = devices[i].device;
		
						string modStr = ModInt.GetModeString(dev.DevMode);
						string ipAdrStr = dev.GetComment();
						count = i+1;
						ListViewItem lvItem = new ListViewItem(new string[]
						{
							count.ToString(), 
							ModInt.GetIntTypeName(devices[i].handle).ToUpper(),
							dev.GetName().ToUpper(),
							Utils.ToHexString8(dev.Signatur),
							dev.serNu.ToString(), 
							dev.SwVer.ToString(), 
							dev.HwVer.ToString(),
							Utils.ToHexString4(dev.canId),
							ipAdrStr,
							modStr
						});
						
						listView1.Items.Add(lvItem);
					}
			}
		}

		/// <summary>
		/// Caches the selection for the menu handlers; GetSelectedIndex gives -1 when no row is
		/// selected, which makes the handle DEVICE_ID_NONE.
		/// </summary>
		void listView1_SelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			selectedIdx = GetSelectedIndex();
			selectedHandle = GetSelectedDevice();
		}

		/// <summary>
		/// Hands the selected handle and device info to the callback given to the constructor.
		/// </summary>
		private void ClosePanel()
		{
			selectDevice(GetSelectedDevice(), GetSelectedDeviceInfo());
		}
		
		/// <summary>
		/// Refreshes the cached selection and sets which mode and firmware items can be used. With
		/// no valid selection, the three items are disabled only for users below UserLevel.SYSTEM;
		/// for SYSTEM users they keep whatever state they had from the last opening.
		/// </summary>
		void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool hasFullAccess = Data.GetInstance().ToolUser.CurrentUserLevel == UserLevel.SYSTEM;
			selectedIdx = GetSelectedIndex();
			selectedHandle = GetSelectedDevice();
			if(selectedIdx >= 0 && selectedIdx < devices.Count)
			{
				// Boot mode enables Normal mode and Load firmware; Normal mode enables only Boot
				// mode; any other mode disables all three. Items 0..2 follow the AddRange order:
				// normal, boot, load. The Export item (3) is never changed here.
				if(devices[selectedIdx].device.DevMode == (int)MelvatecModInt.MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_BOOT)
				{
					contextMenuStrip1.Items[0].Enabled = true;
					contextMenuStrip1.Items[1].Enabled = false;
					contextMenuStrip1.Items[2].Enabled = true;
				}
				else if(devices[selectedIdx].device.DevMode == (int)MelvatecModInt.MELVATEC_MOD_DEV_MODE_TYPE.MELVATEC_DEV_MODE_NORMAL)
				{
					contextMenuStrip1.Items[0].Enabled = false;
					contextMenuStrip1.Items[1].Enabled = true;
					contextMenuStrip1.Items[2].Enabled = false;
				}
				else
				{
					contextMenuStrip1.Items[0].Enabled = false;
					contextMenuStrip1.Items[1].Enabled = false;
					contextMenuStrip1.Items[2].Enabled = false;
				}
			}
			else
			{
				if(!hasFullAccess)
				{
					contextMenuStrip1.Items[0].Enabled = false;
					contextMenuStrip1.Items[1].Enabled = false;
					contextMenuStrip1.Items[2].Enabled = false;
				}
			}			
		}
		
		/// <summary>
		/// The DEVICE_ID_NONE check comes first so ExitBootMode is not called without a selection;
		/// a missing selection and a false result both show the same error.
		/// </summary>
		void normalModeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(selectedHandle != MelvatecModInt.DEVICE_ID_NONE && MelvatecModInt.GetInstance().ExitBootMode(selectedHandle))
			{
				// NoErrorMessage;
			}
			else
			{
				ErrorHandler.ShowError("Tk:ElroRel:ERROR_TITLE");
			}
		}

		/// <summary>
		/// Same pattern as normal mode, calling InitBootMode instead.
		/// </summary>
		void bootModeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(selectedHandle != MelvatecModInt.DEVICE_ID_NONE && MelvatecModInt.GetInstance().InitBootMode(selectedHandle))
			{
				// NoErrorMessage;
			}
			else
			{
				ErrorHandler.ShowError("Tk:ElroRel:ERROR_TITLE");
			}
		}

		/// <summary>
		/// Asks for an existing firmware file and loads it onto the cached handle. The dialog is
		/// disposed whether or not a file was chosen, and an out-of-range selection or a false
		/// LoadFirmware result shows the error message.
		/// </summary>
		void loadFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if(selectedIdx >= 0 && selectedIdx < devices.Count)
			{
				FileDialog ofd = new OpenFileDialog();
				ofd.CheckFileExists = true;
				ofd.RestoreDirectory = true;
				ofd.Filter = Txt.GetText("Tk:ElroRel:FIRMWARE_FILTER");
				if(ofd.ShowDialog() == DialogResult.OK)
				{
					string hexFile = ofd.FileName;
					if(selectedHandle != MelvatecModInt.DEVICE_ID_NONE && MelvatecModInt.GetInstance().LoadFirmware(selectedHandle, hexFile))
					{
						// NoErrorMessage;
					}
					else
					{
						ErrorHandler.ShowError("Tk:ElroRel:ERROR_TITLE");
					}
				}
				ofd.Dispose();
			}
			else
			{
				ErrorHandler.ShowError("Tk:ElroRel:ERROR_TITLE");
			}
		}
		
		/// <summary>
		/// Shows a message for an export return code: OK as information, INVALID_PARAMETER,
		/// TIMEOUT, INVALID_PIC and INVALID_HEX_FILE as warnings, and NOK, INVALID_HANDLE and
		/// VERIFY_ERROR as errors, each followed by the code's name. A code outside 0 to 7 matches
		/// no case and shows nothing.
		/// </summary>
		void FeedbackMsgExportFile(short retCode)
		{	
			switch((KLA_RET_TYPE)retCode)
			{
				case KLA_RET_TYPE.KLA_RET_NOK:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_NOK") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_NOK, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_ERR"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					break;
				
				case KLA_RET_TYPE.KLA_RET_OK:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_OK") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_OK, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_FEEDB"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					break;
					
				case KLA_RET_TYPE.KLA_RET_INVALID_HANDLE:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_INVALID_HANDLE") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_INVALID_HANDLE, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_ERR"),		
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					break;
					
				case KLA_RET_TYPE.KLA_RET_INVALID_PARAMETER:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_INVALID_PARAMETER") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_INVALID_PARAMETER, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_WARN"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					break;
					
				case KLA_RET_TYPE.KLA_RET_TIMEOUT:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_TIMEOUT") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_TIMEOUT, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_WARN"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					break;
					
				case KLA_RET_TYPE.KLA_RET_INVALID_PIC:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_INVALID_PIC") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_INVALID_PIC, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_WARN"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					break;
					
				case KLA_RET_TYPE.KLA_RET_INVALID_HEX_FILE:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_INVALID_HEX_FILE") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_INVALID_HEX_FILE, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_WARN"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);

					break;
					
				case KLA_RET_TYPE.KLA_RET_VERIFY_ERROR:
					MessageBox.Show(
						Txt.GetText("Tk:ElroRel:RET_EXPORT_VERIFY_ERROR") + "\n\nReturn Code: " + KLA_RET_STRING[(int)KLA_RET_TYPE.KLA_RET_VERIFY_ERROR, 0],
						Txt.GetText("Tk:ElroRel:CAP_EXPORT_ERR"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					break;
			}		
		}
		
		/// <summary>
		/// Builds a fixed modal dialog for export progress, starts the worker and then blocks in
		/// ShowDialog until the form closes. The worker must start before ShowDialog because
		/// ShowDialog returns only on close. OK stays disabled until the worker completes, so that
		/// button cannot close the dialog while polling goes on.
		/// </summary>
		void ShowProgress()
		{
			prog_Form = new Form();
			prog_Form.Text = exportType + " file progress";
            prog_Form.FormBorderStyle = FormBorderStyle.FixedDialog;
            prog_Form.MaximizeBox = false;
            prog_Form.MinimizeBox = false;
            prog_Form.StartPosition = FormStartPosition.CenterScreen;
            prog_Form.Size = new Size(285, 200); //Width, Height

            prog_Label = new Label();
            prog_Label.Location = new System.Drawing.Point(10, 30); //(x, y)
            prog_Label.Text = "Creating " + exportType + " file... " + 0 + "%";
            prog_Label.Size = new System.Drawing.Size(250, 20);


            prog_Bar = new ProgressBar();
            prog_Bar.Minimum = 0;
            prog_Bar.Maximum = 100;
            prog_Bar.Value = 0;
            prog_Bar.Size = new System.Drawing.Size(250, 20);
            prog_Bar.Location = new System.Drawing.Point(10, 70);

            prog_Button_OK = new Button();
            prog_Button_OK.Text = "OK";
            prog_Button_OK.Location = new System.Drawing.Point(50, 115); //(x, y)
            prog_Button_OK.Size = new System.Drawing.Size(60, 25);
            prog_Button_OK.Enabled = false;
            prog_Button_OK.Click += new EventHandler(ProgButton_OK_Click);

            prog_Button_Cancel = new Button();
            prog_Button_Cancel.Text = "Cancel";
            prog_Button_Cancel.Location = new System.Drawing.Point(160, 115); //(x, y)
            prog_Button_Cancel.Size = new System.Drawing.Size(60, 25);
            prog_Button_Cancel.Enabled = true;
            prog_Button_Cancel.Click += new EventHandler(ProgButton_Cancel_Click);

            prog_Form.Controls.Add(prog_Bar);
            prog_Form.Controls.Add(prog_Label);
			prog_Form.Controls.Add(prog_Button_OK);
			prog_Form.Controls.Add(prog_Button_Cancel);

            //Create the background worker
            bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;
            InitializeBackgroundWorker();

            //Start the background worker
            bgWorker.RunWorkerAsync();

            //Show the form like a dialog
            prog_Form.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            prog_Form.Dispose();
		}

		void ProgButton_OK_Click(object sender, EventArgs e)
		{
			prog_Form.Close();
		}

		/// <summary>
		/// CancelAsync only sets CancellationPending; the worker stops at its next check, and
		/// completion then reports Cancelled.
		/// </summary>
		void ProgButton_Cancel_Click(object sender, EventArgs e)
		{
			if (bgWorker.WorkerSupportsCancellation == true)
			{
				//Cancel the asynchronous operation
				bgWorker.CancelAsync();
			}
		}

		void InitializeBackgroundWorker()
		{
			bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
			bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
			bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
		}

		/// <summary>
		/// Polls the transfer status of the cached handle until percent holds 0. A successful poll
		/// that writes -1 sets prog_Error and ends the worker. A value from 0 to 100 is reported
		/// after a 10 ms pause, and other values are not reported. For example, polls giving 40, 80
		/// and 0 report all three and then end. percent starts at 1 so the loop runs at least once,
		/// and taking its address needs the unsafe context.
		/// </summary>
		unsafe void bgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			//Return Code -1 at process = failure...
			int percent = 1;

			BackgroundWorker worker = sender as BackgroundWorker;
			while (percent != 0)
			{
				if (worker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				if (MelvatecModInt.GetInstance().GetDescTransferStatus(selectedHandle, &percent) == (int)KLA_RET_TYPE.KLA_RET_OK)
				{
					if (percent == -1)
					{
						prog_Error = true;
						return; 
					}

					if ((percent <= 100) && (percent >= 0))
					{
						System.Threading.Thread.Sleep(10);
						worker.ReportProgress(percent);
					}
				}
			}
		}

		/// <summary>
		/// Runs on the thread that started the worker, so the label and bar are updated directly;
		/// the worker only reports values within the bar's 0 to 100 range.
		/// </summary>
		void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			prog_Label.Text = "Creating " + exportType + " file... " + e.ProgressPercentage + "%";
			prog_Bar.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Checks cancel first, then an exception from DoWork, then the -1 flag, and only otherwise
		/// shows done with a full bar. Afterwards only OK can be used, and prog_Error is cleared so
		/// the next export starts without it.
		/// </summary>
		void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Cancelled == true)
			{
				prog_Label.Text = "Creating " + exportType + " file... Canceled!";
			}
			else if (e.Error != null)
			{
				prog_Label.Text = "Error: " + e.Error.Message;
			}
			else if(prog_Error)
			{
				prog_Label.Text = "Error: *Pointer = -1 occurred!";
			}
			else
			{
				prog_Label.Text = "Creating " + exportType + " file... Done!";
				prog_Bar.Value = prog_Bar.Maximum;
			}
			prog_Button_OK.Enabled = true;
			prog_Button_Cancel.Enabled = false;
			prog_Error = false;
		}
		
		/// <summary>
		/// Exports a description file for the selected device. The sender's ToString, which gives a
		/// menu item's text, names the type; DBC, Symbol and A2L set the extension and filter, and
		/// other texts keep the dialog defaults. The option dialog must be confirmed before the
		/// save dialog opens. The proposed name is name, ToHexString8 signature and serial joined
		/// by underscores. The option mask, saved folder and bare file name go to GetDescData; a
		/// non-OK code is reported and ends the export, while OK opens the progress dialog.
		/// </summary>
		void exportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			short ret = (short)KLA_RET_TYPE.KLA_RET_NOK;
			if(selectedIdx >= 0 && selectedIdx < devices.Count)
			{
				exportType = sender.ToString();
				MelvatecModInt.DEV_INFO_TYPE dev = devices[selectedIdx].device;
				
				using (DBCExportForm exportOption = new DBCExportForm(exportType))
				if (exportOption.ShowDialog(this) == DialogResult.OK)
				{
				  using (SaveFileDialog exportDBC_d = new SaveFileDialog())
				  {
				  	exportDBC_d.InitialDirectory = KlaSettings.GetInstance().DBCFolder;
					string fileName = dev.GetName() + "_" + Utils.ToHexString8(dev.Signatur) + "_" + dev.serNu.ToString();
					exportDBC_d.FileName = fileName;
					if (exportType.Equals("DBC"))
					{
						exportDBC_d.DefaultExt = "dbc";
						exportDBC_d.Filter = "CANanalyzer database files (*.dbc)|*.dbc";
					}
					if (exportType.Equals("Symbol"))
					{
						exportDBC_d.DefaultExt = "sym";
						exportDBC_d.Filter = "Symbol file (*.sym)|*.sym";
					}
					if (exportType.Equals("A2L"))
					{
						exportDBC_d.DefaultExt = "a2l";
						exportDBC_d.Filter = "ASAP2 ECU Description File (*.a2l)|*.a2l";
					}

			  		if (exportDBC_d.ShowDialog() == DialogResult.OK)
					{
			  			// The chosen path is split into folder and file name. For example,
			  			// C:\exp\mod.dbc gives the folder C:\exp, which is saved for next time,
			  			// and the file name mod.dbc.
			  			KlaSettings.GetInstance().DBCFolder = System.IO.Path.GetDirectoryName(exportDBC_d.FileName);
			  			Console.WriteLine("typeMask [Hex] = 0x{0:X8}", exportOption.GetOptionMask());
						ret = MelvatecModInt.GetInstance().GetDescData(selectedHandle,
			  			                                      exportOption.GetOptionMask(),
			  			                                      KlaSettings.GetInstance().DBCFolder,
			  			                                      System.IO.Path.GetFileName(exportDBC_d.FileName));
			  			
						if(ret != (short)KLA_RET_TYPE.KLA_RET_OK)
						{
							FeedbackMsgExportFile(ret);
							return;
						}
						
						ShowProgress();
					}
				  }				
				}
			}
		}

		/// <summary>
		/// Returns -1 unless exactly one row is selected, which with MultiSelect off means no
		/// selection. The result indexes both the rows and devices, which are kept in the same
		/// order.
		/// </summary>
		public short GetSelectedIndex()
		{
			if(listView1.SelectedIndices.Count != 1)
				return -1;
			
			return (short)listView1.SelectedIndices[0];
		}
		
		/// <summary>
		/// Maps the selected row to its device handle, or DEVICE_ID_NONE with no selection.
		/// </summary>
		public int GetSelectedDevice()
		{
			short selectedIdx = GetSelectedIndex();
			if(selectedIdx < 0)
				return MelvatecModInt.DEVICE_ID_NONE;
			return devices[selectedIdx].handle;
		}
		
		/// <summary>
		/// With no selection, falls back to the first device's info.
		/// </summary>
		public MelvatecModInt.DEV_INFO_TYPE GetSelectedDeviceInfo()
		{
			int selectedIdx = GetSelectedIndex();
			if(selectedIdx >= 0)
				return devices[selectedIdx].device;
			else
				return devices[0].device;
		}

			public bool CriticalSectionTimer1
			{
				get { return criticalSectionTimer1; }
				set { criticalSectionTimer1 = value; }
			}
			
			/// <summary>
			/// A Windows Forms timer ticks on the UI thread, so CriticalSectionTimer1 is true only
			/// while this tick runs, and Invoke runs UpdateDeviceList at once. The list is
			/// refreshed only when MelvatecModInt reports a change; an exception from the refresh
			/// is swallowed after a one-second pause.
			/// </summary>
			private void timer1_Tick(object sender, EventArgs e)
			{
				CriticalSectionTimer1 = true;

				if (MelvatecModInt.GetInstance().DeviceListChanged())
				{
					try
					{
						Invoke(new MethodInvoker(UpdateDeviceList));
						System.Console.WriteLine("UpdateDeviceList() wurde aufgerufen {0:h:mm:ss.fff}", DateTime.Now);
					}
					catch (Exception)
					{	
						System.Threading.Thread.Sleep(1000);
					}

				}

				CriticalSectionTimer1 = false;
			}
	}
}
