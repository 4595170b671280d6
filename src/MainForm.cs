/*
 * Builds the main window's tab pages, parameter controls and command buttons from the
 * configuration that Data returns, keeping only what the current user level allows, and keeps them
 * in step with the selected module through a polling timer. The constructor reads the common and
 * module-interface configs, initialises the module interface, builds the tabs hidden behind a
 * device-select panel, and restores window geometry and help-pane width from the stored settings.
 * Choosing a device in that panel calls DisplaySelectedDevice, which rebuilds the tabs through
 * SelectDevice and UpdateTabs, arms one force-update flag per tab and starts the timer; a lost
 * connection or the Esc key returns to the panel. Each tick either reads one telegram channel or
 * refreshes the components of the selected page and resolves their references to other parameters.
 * The File menu writes the visible pages to a backup file and reads one back through the nested
 * ParamFileReader, which sends each value to the module.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.IO;
using LibGit2Sharp;

#endregion

namespace ElroRel
{
/// <summary>
/// The ElroRel main form.
/// </summary>
public class MainForm : Form, HelpCaller
{
	/// <summary>
	/// Pixel margin used to place tab controls, and also the top at which each layout column starts
	/// in CalcLayout and CalcRowHeight.
	/// </summary>
	private const int MARGIN = 10;
	/// <summary>
	/// WIDTH and BUTTON_HEIGHT give each command button its size in AddCommands.
	/// </summary>
	private const int WIDTH  = 75;
	private const int HEIGHT = 23;
	private const int BUTTON_HEIGHT = 38;
	/// <summary>
	/// Starting size of the outer and inner tab controls; both are then docked to fill their
	/// parent.
	/// </summary>
	private const int SIZE_X = 500;
	private const int SIZE_Y = 600;

	/// <summary>
	/// The three states SetConnectedText can show; NONE blanks the status while the device panel is
	/// up.
	/// </summary>
	private enum EnumConn{ NONE,DISCONNECTED,CONNECTED };
	/// <summary>
	/// Number of telegram labels on the measurement page, and the modulus that makes currentChannel
	/// wrap.
	/// </summary>
	private const int MAX_CHANNEL = 16;
	private const int connectCount = 10;
	/// <summary>
	/// Extension appended to the default backup file name built in saveToolStripMenuItem_Click.
	/// </summary>
	const string FILENAME_EXTENTION = ".dat";
    
	/// <summary>
	/// One label per channel on the measurement page; AddTabs recreates them on every rebuild.
	/// </summary>
	Label[] labelChannel;
	/// <summary>
	/// Channel the next timer tick reads, kept within 0 to MAX_CHANNEL - 1.
	/// </summary>
	int currentChannel;

	/// <summary>
	/// Help folder relative to the base directory, used only when that directory is ".".
	/// </summary>
	const string langFilePath = "\\Help\\";

	private TabControl tabControl;
    /// <summary>
    /// One inner TabControl for each visible group that has subgroups, in the order AddTabs creates
    /// them.
    /// </summary>
    private List<TabControl> subTabControl;
    private List<TabPage> tabPages;
    private List<TabPage> subTabPages;
    /// <summary>
    /// Outer tab position of each inner TabControl, at the same list index as subTabControl;
    /// GetSubTabRealIndex searches it.
    /// </summary>
    private List<int> subTabIndexes;
    /// <summary>
    /// Selected sub page for each outer tab position, starting at 0; CalcLayout and the timer use
    /// it to find the sub page's controls.
    /// </summary>
    private List<int> subTabIndex;
    private FlowLayoutPanel buttonPanel;
	private GroupBox groupBox1;
	/// <summary>
	/// Data's tool user; its CurrentUserLevel decides which groups, parameters and commands are
	/// built or shown.
	/// </summary>
	private User user;
    /// <summary>
    /// Consecutive UpdateValue failures in timer1_Tick; any success resets it to 0.
    /// </summary>
    private int errorCount = 0;
    /// <summary>
    /// Positions, within the current page's controls, of components that carry both A and B
    /// references; filled on the first refresh pass after a reset.
    /// </summary>
    private List<int> gainIndexUpdate = new List<int>();
    /// <summary>
    /// False while code sets the splitter itself, so splitContainer1_SplitterMoved does not store
    /// that distance as the user's help width.
    /// </summary>
    private bool saveSplitterPos = false;
    /// <summary>
    /// Tab positions CalcLayout has laid out since the last connect; a repeat visit is skipped only
    /// if the page size is also unchanged.
    /// </summary>
    private List<int> tabIds = new List<int>();

    /// <summary>
    /// Subgroup count of the group on each visible outer tab; a nonzero value means that tab's
    /// parameters sit on sub pages.
    /// </summary>
    private List<int> ParamSubGroupsCnt = new List<int>();

    private PictureBox pictureBox1;

	/// <summary>
	/// Translated prefix written before each channel number on the measurement page.
	/// </summary>
	String channelText;

    private DeviceSelectPanel deviceSelectPanel;
    /// <summary>
    /// True while the device panel is shown, so ShowSelectDeviceForm only does its switch once.
    /// </summary>
    private bool selectDevice = false;
    private int selectedDevice = 0;

    /// <summary>
    /// Drives whether the File menu load and save items are enabled; false with no connection or
    /// when the last tab is selected.
    /// </summary>
    private bool stillConnected = false;

    /// <summary>
    /// Set in the constructor so the static KeyCallback can reach this instance.
    /// </summary>
    static MainForm mainForm;
    private KeyHook hook;

    /// <summary>
    /// One flag per tab, created in DisplaySelectedDevice and null until a device has been chosen;
    /// a set flag makes the next refresh of that tab a forced one.
    /// </summary>
    private bool[] forceUpdate;

    /// <summary>
    /// DateTime ticks of the last SetError call; 0 means no message is pending and the timer clears
    /// a message after ten seconds.
    /// </summary>
    private long errorTime = 0;

    /// <summary>
    /// True until a refresh pass has collected gainIndexUpdate; reset on tab change and on the
    /// device panel.
    /// </summary>
    bool firstGainUpdated = true;
    /// <summary>
    /// Which entry of gainIndexUpdate gets its A and B references resolved on the next pass.
    /// </summary>
    private int gainUpdateCurrIndex = 0;
    /// <summary>
    /// Set during a pass that collected or resolved an entry, so the cycle index advances once per
    /// pass.
    /// </summary>
    bool gainUpdated = false;

    /// <summary>
    /// Page area seen by the last CalcLayout; zeroed on connect so the next layout always runs.
    /// </summary>
    int oldH = 0;
    int oldW = 0;

    private IContainer components;
    private SplitContainer splitContainer1;
    private MenuStrip menuStrip1;
    private ToolStripMenuItem dateiToolStripMenuItem;
    private ToolStripMenuItem beendenToolStripMenuItem;
    private StatusStrip statusStrip1;
    private Panel clientPanel;
    private ToolStripStatusLabel toolStripStatusLabel1;
    private System.Windows.Forms.Timer timer1;
    private ToolStripMenuItem settingsToolStripMenuItem;
    private ToolStripMenuItem settingsToolStripMenuItem1;
    private ToolStripMenuItem helpToolStripMenuItem;
    private ToolStripMenuItem updateDatFilesToolStripMenuItem;
    private ToolStripMenuItem überToolStripMenuItem;
    private RichTextBox richTextBox1;
    private ToolStripMenuItem showHelpToolStripMenuItem;
    private ToolStripStatusLabel toolStripStatusLabel2;
    private ToolStripStatusLabel toolStripModul;
    private ToolStripMenuItem loadToolStripMenuItem;
    private ToolStripMenuItem loadKalibToolStripMenuItem;
    private ToolStripMenuItem saveToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator2;


    /// <summary>
    /// Initializes a new instance of the <see cref="MainForm"/> class.
    /// </summary>
    public MainForm()
	{
        // The static reference must be set before the key hook is created at the end of the
        // constructor.
        mainForm = this;

        // Splitter changes made below by layout and restore code must not be stored as the help
        // width.
        saveSplitterPos = false;

        selectedDevice = 0;

		errorCount = 0;

		// Suspend the layout logic for the form.
		//
		this.SuspendLayout();

        // The panel calls DisplaySelectedDevice when a device is picked; it is added before the
        // designer controls and shown while splitContainer1 stays hidden.
        deviceSelectPanel = new DeviceSelectPanel(DisplaySelectedDevice);
        Controls.Add(deviceSelectPanel);

        //
		// Required for Windows Form Designer support.
		//
		InitializeComponent();

		// Designer texts are replaced by translated tokens for the current language.
		loadToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_LOAD");

		// This label has no token of its own, so the suffix is picked by the stored language:
		// German for "GER", English otherwise.
		if(KlaSettings.GetInstance().Language == "GER")
		{
			loadKalibToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_LOAD") + " ohne Kalib";
		}
		else
		{
			loadKalibToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_LOAD") + " without Calib";
		}

		saveToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_SAVE");
		beendenToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_EXIT");

		settingsToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_SETTINGS");
        settingsToolStripMenuItem1.Text = Txt.GetText("Tk:ElroRel:MENU_SETTINGS");

        helpToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_HELP");
		showHelpToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_SHOW_HELP");
		überToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_ABOUT");
		dateiToolStripMenuItem.Text = Txt.GetText("Tk:ElroRel:MENU_FILE");

		Text = Txt.GetText("Tk:ElroRel:TITLE");

		// ErrorHandler gets this form before any of the steps below that can report an error.
		ErrorHandler.Init(this);

		// read basic config (common part)
		// read the config file for the specified Evlalio module.
		ConfigIniReader configFileReader = new ConfigIniReader();
		// Common.dat fills the base config and KlaModInt.dat the module-interface config, both
		// before the module interface is initialised.
		configFileReader.ReadFile("Common.dat", null, Data.GetBaseConfig());
		configFileReader.ReadKlaModIntFile("KlaModInt.dat", null, Data.GetKlaModIntConfig());

		// Status is blank until a device is chosen.
		SetConnectedText(EnumConn.NONE);

		user = Data.GetInstance().ToolUser;

        string dir = Utils.GetBaseDir();

        // A failed initialisation only shows the error; construction goes on and the tabs are
        // still built.
        if (!MelvatecModInt.GetInstance().Init(dir))
        {
            ErrorHandler.ShowError("Tk:ElroRel:ERR_SERIAL");
        }

        // Builds the tabs from the current config and user level before the window geometry and
        // splitter are restored.
        UpdateTabs();

        // Resume the layout logic.
        //
		this.ResumeLayout();

        //Offset from Upper Left Corner of Screen
        this.Location = KlaSettings.GetInstance().FrameLoc;
        //size of the window
        this.Size = KlaSettings.GetInstance().FrameSize;
        // The stored state is an int; CloseApplication only ever writes Normal or Maximized.
        this.WindowState = (FormWindowState)(KlaSettings.GetInstance().FrameState);

        // The tabs stay hidden behind the device panel until DisplaySelectedDevice shows them.
        splitContainer1.Visible = false;

        // SplitterPosition is the help pane width measured from the right edge. A 1000 px wide
        // form with 300 stored gives a splitter distance of 700. A distance of the full width
        // collapses the help pane, which Panel2MinSize 0 allows; set while the container is still
        // hidden, it is lost under Mono, so DisplaySelectedDevice sets it again.
        if (KlaSettings.GetInstance().ShowHelp)
        {
            showHelpToolStripMenuItem.CheckState = CheckState.Checked;
            splitContainer1.SplitterDistance = (this.Bounds.Width - KlaSettings.GetInstance().SplitterPosition);
        }
        else
        {
            showHelpToolStripMenuItem.CheckState = CheckState.Unchecked;
            splitContainer1.SplitterDistance = this.Bounds.Width;
        }
        // From here on, splitter moves made by the user are stored.
        saveSplitterPos = true;

		channelText = Txt.GetText("Tk:ElroRel:CHANNEL_AB");
        
		// With no connection, the first tick calls ShowSelectDeviceForm, which stops the timer
		// again until a device is chosen.
		timer1.Start();

        // The hook reports key codes to KeyCallback.
        hook = new KeyHook(KeyCallback);
    }

    /// <summary>
    /// Esc (key code 27) while one of the application's forms is active opens the device panel and
    /// returns true; any other key, or no active form, returns false.
    /// </summary>
    public static bool KeyCallback(int keyCode)
    {
        const int KEY_ESC = 27;
        if (keyCode == KEY_ESC)
        {
            if (Form.ActiveForm != null)
            {
                mainForm.ShowSelectDeviceForm();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stopping the timer comes first, so ticks end even when the panel is already up; the rest
    /// runs once per visit, guarded by selectDevice.
    /// </summary>
    public void ShowSelectDeviceForm()
    {
        timer1.Stop();
        if (!selectDevice)
        {
            selectDevice = true;
            deviceSelectPanel.Visible = true;

            splitContainer1.Visible = false;

            SetConnectedText(EnumConn.NONE);
            toolStripModul.Text = Txt.GetText("Tk:ElroRel:SELECT_MOD");
            toolStripStatusLabel2.Text = "";

            // The gain positions belong to the page that was refreshed, so they are collected
            // again after the next device choice.
            gainIndexUpdate.Clear();
            firstGainUpdated = true;
        }
    }

    /// <summary>
    /// Order matters: the module is told to force an update, SelectDevice rebuilds the tabs, and
    /// only then is forceUpdate sized to the new tab count before the timer restarts.
    /// </summary>
    public void DisplaySelectedDevice(int device, MelvatecModInt.DEV_INFO_TYPE devInfo)
    {
        selectedDevice = device;
        // Set before the rebuild so the first reads after the device change are forced.
        MelvatecModInt.GetInstance().ForceUpdate = true;

        SelectDevice(selectedDevice, devInfo);

        deviceSelectPanel.Visible = false;
        splitContainer1.Visible = true;
        // Under Mono the help pane takes a width of its own when the container is first shown, so
        // a pane that is switched off is collapsed again here, as the Show help item does it.
        if (showHelpToolStripMenuItem.CheckState == CheckState.Unchecked)
        {
            splitContainer1.SplitterDistance = this.Bounds.Width;
        }
        selectDevice = false;

        // One flag per tab, measurement page included; all start true so the first visit to each
        // tab refreshes every component.
        forceUpdate = new bool[tabControl.TabCount];
        for (int i = 0; i < forceUpdate.Length; i++)
        {
            forceUpdate[i] = true;
        }

        timer1.Start();
    }

    /// <summary>
    /// CONNECTED clears oldH, oldW and tabIds, so CalcLayout lays out every page again, and fills
    /// the module label with name, signature and module information.
    /// </summary>
    private void SetConnectedText(EnumConn connected)
    {
        if (connected == EnumConn.CONNECTED)
        {
            oldH = 0;
            oldW = 0;
            tabIds.Clear();
            stillConnected = true;
            toolStripStatusLabel1.Text = Txt.GetText("Tk:ElroRel:CONNECTED");
            toolStripStatusLabel1.BackColor = Color.Green;
            toolStripModul.Text = MelvatecModInt.GetInstance().GetModuleName() + " " + MelvatecModInt.GetInstance().GetSignatureString() + " " + MelvatecModInt.GetInstance().GetModuleInformation();
        }
        else
        {
            if (connected == EnumConn.DISCONNECTED)
            {
                stillConnected = false;
                toolStripStatusLabel1.Text = Txt.GetText("Tk:ElroRel:DISCONNECTED");
                toolStripStatusLabel1.BackColor = Color.IndianRed;
                toolStripModul.Text = "";
            }
            else
            {
                if (connected == EnumConn.NONE)
                {
                    stillConnected = false;
                    toolStripStatusLabel1.Text = "";
                    toolStripStatusLabel1.BackColor = DefaultBackColor;
                    toolStripModul.Text = "";
                }
            }
        }
    }

    /// <summary>
    /// Places the visible ParamComponents of the selected page, or of its selected sub page, into
    /// columns; i is the measurement page's position when MeasTab is 1 or -1, otherwise TabCount,
    /// which no selection reaches.
    /// </summary>
    private void CalcLayout(Config config)
	{
		int tabIndex = tabControl.SelectedIndex;

        int i = 0;
        // With four group tabs plus the measurement page, Controls.Count is 5 and i is 4, the
        // measurement page, which has no components to place.
        if(config.MeasTab == 1 || config.MeasTab == -1)
        {
            i = tabControl.Controls.Count - 1;
        }
        else
        {
            i = tabControl.Controls.Count;
        }
        // Nothing is laid out with no tabs, with the measurement page selected, or with a single
        // tab.
        if (tabControl.Controls.Count == 0)
        {
            return;
        }
        if (tabIndex == i)
        {
            return;
        }
        if(tabControl.Controls.Count == 1)
        {
            return;
        }

        TabPage tabPage;

        // ParamSubGroupsCnt is indexed by tab position; UpdateTabs builds and prunes it together
        // with the pages, so the positions match.
        if (ParamSubGroupsCnt[tabIndex] != 0)
        {
            if (GetSubTabRealIndex(tabIndex) != -1)
            {
                var subTab = subTabControl[GetSubTabRealIndex(tabIndex)];
                tabPage = (TabPage)(subTab.GetControl(subTabIndex[tabIndex]));
            }
            else
            {
                return;
            }
        }
        else
        {
            tabPage = (TabPage)(tabControl.GetControl(tabIndex));
        }

        Control.ControlCollection controls = tabPage.Controls;

        // Columns that fit the width after 40 px of allowance; a 640 px control with components
        // 200 px wide gives (640 - 40) / 200 = 3.
        int columns = ((tabControl.Width - 40) / ParamComponent.GetWidth());

        // CalcRowHeight gives the height after which a flowing component starts a new column.
        int rheight = CalcRowHeight(controls, columns);

        int colCount = 0;
        int x = 0;
        // Positions start below the margin and are shifted by the page's scroll offset, so they
        // stay right when the page is scrolled.
        int y = MARGIN - tabPage.VerticalScroll.Value;

        // Usable area is the tab control size minus the size of this tab's header rectangle.
        int newW = (tabControl.Width - tabControl.GetTabRect(tabIndex).Width);
        int newH = (tabControl.Height - tabControl.GetTabRect(tabIndex).Height);

        bool skip = true;

        // A tab is skipped only when it was laid out before, has no subgroups and the area is
        // unchanged; pages with sub pages are always laid out again because a different sub page
        // may be selected.
        if (!tabIds.Contains(tabIndex))
        {
            tabIds.Add(tabIndex);
            skip = false;
        }

        if (ParamSubGroupsCnt[tabIndex] != 0)
        {
            skip = false;
        }

        if (oldW == newW && oldH == newH && skip)
        {
            return;
        }

        oldW = newW;
        oldH = newH;

        // Components above the user's level keep their old position. A component with a column of
        // 0 or more opens a new column when that column is past colCount; a negative column lets
        // it flow, breaking to a new column once y exceeds both the row height and the page
        // height.
        foreach (var control in controls)
        {
            var comp = (ParamComponent)control;
            if (comp.GetUserLevel() <= user.CurrentUserLevel)
            {
                int col = comp.GetColumn();
                int nextY = y;
                y += comp.GetHeight();

                if (col >= 0)
                {
                    if (col > colCount)
                    {
                        x = 0;
                        colCount++;
                        y = MARGIN + comp.GetHeight();
                        nextY = MARGIN;
                    }
                }
                else
                {
                    if ((y > rheight) && (y >= newH))
                    {
                        x = 0;
                        colCount++;
                        y = MARGIN + comp.GetHeight();
                        nextY = MARGIN;
                    }
                }
                // SetPosition receives the column number and the top y; the component turns these
                // into its own location.
                comp.SetPosition(colCount, nextY);
                x++;
            }
        }
	}

	/// <summary>
	/// Calculates the appropriate height of each row for the given component collection.
	/// </summary>
	/// <param name="controls">
	/// The controls for the calculation.
	/// </param>
	/// <param name="columns">
	/// The available columns on the page.
	/// </param>
	/// <returns>
	/// The row height in pixel.
	/// </returns>
	private static int CalcRowHeight(Control.ControlCollection controls, int columns)
	{
		// Tries heights from 2 * MARGIN plus one component, then adding one component height each
		// round, and simulates the flow for each; it stops at the first height that needs fewer
		// column breaks than there are columns.
		int rheight = 2*MARGIN;
		
		foreach (var control in controls)
		{
            var comp = (ParamComponent)control;
            int sheight = comp.GetHeight();
			rheight += sheight;
			int index = MARGIN;
			int x = 0;
			int c = 0;

            // Example with MARGIN 10, six components 50 px high and two columns: at 70 the flow
            // breaks three times and at 120 twice, both not below 2, and at 170 it breaks once, so
            // 170 is returned.
            foreach(var control2 in controls) 
			{
                var c2 = (ParamComponent)control2;
                index += c2.GetHeight();
				if( index > rheight )
				{
					x = 0;
					c++;
					index = MARGIN;
				}
				x++;
			}

			// Without a break the loop ends after the last component and returns the total height
			// plus 2 * MARGIN; an empty collection returns 20.
			if( c < columns )
			{
				break;
			}
		}

		return rheight;
	}

	/// <summary>
	/// Orders by column, then by row; a parameter with a negative column or row never comes before
	/// another, and one with a placed position comes before any unplaced one.
	/// </summary>
	private bool ComesBefore(ParamComponent paramComp1, ParamComponent paramComp2)
	{
		Param param1 = paramComp1.GetParam();
		Param param2 = paramComp2.GetParam();

		// Missing parameters and equal positions return false, so the new component goes after
		// those already in the list.
		if(param1 == null || param2 == null)
		{
			return false;
		}

		if(param1.Col < 0 || param1.Row < 0)
		{
			return false;
		}

		if(param2.Col < 0 || param2.Row < 0)
		{
			return true;
		}

		if(param1.Col < param2.Col)
		{
			return true;
		}

		if(param1.Col > param2.Col)
		{
			return false;
		}

		if(param1.Row < param2.Row)
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// tabIndex is the visible page position, groupIdx the group's index in the full config list;
    /// UpdateTabs passes the two separately because hidden groups have no page.
    /// </summary>
    private void AddParams(Config config, int tabIndex, int groupIdx)
    {
        List<ParamGroup> paramGroups = Data.GetConfig().ParamGroups;

        int maxWidth = 0;

        foreach (Param param in config.Parameters)
        {
            int c = param.Name.Length;
            if (c > maxWidth)
            {
                maxWidth = c;
            }
        }

        // About 9 px per character less half a pixel each: a longest name of 20 characters gives
        // 180 - 10 = 170 px. The width comes from all parameters of the config and is set on the
        // static ParamComponent.LabelWidth, so every component shares it.
        int charWidth = 9;

        ParamComponent.LabelWidth = maxWidth * charWidth - maxWidth / 2;

        List<ParamComponent> components = new List<ParamComponent>();

        // Only parameters of this group at or below the user's level get a component; the type is
        // matched exactly with GetType, so a subclass of these types gets none and raises the
        // system error.
        foreach (Param param in config.Parameters)
        {
            if (param.Group == groupIdx)
            {
                if (param.UserLevel <= user.CurrentUserLevel)
                {
                    ParamComponent paramComp = null;

                    if (typeof(RangeParam).Equals(param.GetType()))
                    {
                        paramComp = new RangeParamComponent(this, (RangeParam)param, paramGroups[param.Group]);
                    }

                    if (typeof(EnumParam).Equals(param.GetType()))
                    {
                        paramComp = new EnumParamComponent(this, (EnumParam)param);
                    }

                    if (typeof(SelectParam).Equals(param.GetType()))
                    {
                        SelectParam selectParam = (SelectParam)param;

                        // The selection type picks a multi-select, combo or radio component; a
                        // SelectParam with any other type gets no component and raises the system
                        // error.
                        if (selectParam.SelectionType == SelectParam.SelectType.MULTI)
                        {
                            paramComp = new SelectMultiParamComponent(this, selectParam, paramGroups[param.Group]);
                        }

                        if (selectParam.SelectionType == SelectParam.SelectType.SINGLE_COMBO)
                        {
                            paramComp = new SelectSingleComboComponent(this, selectParam, paramGroups[param.Group]);
                        }

                        if (selectParam.SelectionType == SelectParam.SelectType.SINGLE_RADIO)
                        {
                            paramComp = new SelectSingleRadioComponent(this, selectParam, paramGroups[param.Group]);
                        }
                    }

                    // Insertion sort: the new component goes before the first one it precedes by
                    // ComesBefore, else at the end, so ties keep config order.
                    if (paramComp != null)
                    {
                        bool inserted = false;

                        for (int i = 0; i < components.Count; i++)
                        {
                            if (ComesBefore(paramComp, components[i]))
                            {
                                components.Insert(i, paramComp);
                                inserted = true;
                                break;
                            }
                        }

                        if (!inserted)
                        {
                            components.Add(paramComp);
                        }
                    }
                    else
                    {
                        ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_PARAM_TYPE");
                    }
                }
            }
        }

        // A SubGroupParam of n puts the component on sub page n - 1; 0 puts it on the outer page.
        // If the tab has no inner TabControl the method returns there and the remaining components
        // are not added.
        for (int i = 0; i < components.Count; i++)
        {
            if (components[i].GetParam().SubGroupParam != 0)
            {
                if (GetSubTabRealIndex(tabIndex) != -1)
                {
                    subTabControl[GetSubTabRealIndex(tabIndex)].GetControl(components[i].GetParam().SubGroupParam - 1).Controls.Add(components[i]);
                }
                else
                {
                    return;
                }
            }
            else
            {
                tabControl.GetControl(tabIndex).Controls.Add(components[i]);
            }
        }
    }

    /// <summary>
    /// Linear search of subTabIndexes; returns the list index of the inner TabControl for an outer
    /// tab position, or -1 when that tab has none.
    /// </summary>
    private int GetSubTabRealIndex(int TabIndex)
    {
        int index = -1;
        for (int i = 0; i < subTabIndexes.Count; i++)
        {
            if (subTabIndexes[i] == TabIndex)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Builds the command box docked at the bottom of the client panel: a FlowLayoutPanel holding a
    /// ReturnButton first and then one CommandButton per configured command, all at least the user
    /// can see before UpdateCommandButtons hides some.
    /// </summary>
    private void AddCommands(Config config)
	{
		this.groupBox1 = new GroupBox();

		this.buttonPanel = new FlowLayoutPanel();
		this.groupBox1.SuspendLayout();
		this.buttonPanel.SuspendLayout();
		this.SuspendLayout();

		this.groupBox1.Controls.Add(this.buttonPanel);
		this.groupBox1.Dock = DockStyle.Bottom;
		this.groupBox1.Location = new Point(0, 234);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.Size = new Size(475, 113);
		this.groupBox1.TabIndex = 0;
		this.groupBox1.TabStop = false;
		this.groupBox1.Text = Txt.GetText("Tk:ElroRel:TITLE_COMMANDS");

		this.buttonPanel.AutoScroll = true;
		this.buttonPanel.Dock = DockStyle.Fill;
		this.buttonPanel.Location = new Point(3, 16);
		this.buttonPanel.Name = "flowLayoutPanel1";
		this.buttonPanel.Size = new Size(469, 129);
		this.buttonPanel.TabIndex = 0;

		int xpos = 10;
		int ypos = 10;

		// A FlowLayoutPanel places its children in order, so from SetBounds only the size counts;
		// xpos advances by WIDTH plus 10.
		Button b = new ReturnButton(this);
		b.SetBounds(xpos, ypos, WIDTH, BUTTON_HEIGHT);
		this.buttonPanel.Controls.Add(b);
		xpos += 85;

		foreach(Command command in config.Commands)
		{
			Button but = new CommandButton(this,command);
			but.SetBounds(xpos,ypos,WIDTH,BUTTON_HEIGHT);
			but.Name = command.Name;
			// The button shows the translated token of the command name, while Name keeps the raw
			// command name.
			but.Text = Txt.GetToken(command.Name);
			but.TabIndex = 0;
			but.UseVisualStyleBackColor = true;
			this.buttonPanel.Controls.Add(but);
			xpos += 85;
		}

		this.clientPanel.Controls.Add(this.groupBox1);

		this.groupBox1.ResumeLayout(false);
		this.buttonPanel.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	/// <summary>
	/// Recreates the outer TabControl and every list indexed by tab position, so anything holding
	/// earlier pages or lists no longer sees what is displayed.
	/// </summary>
	private void AddTabs(Config config)
	{
		List<ParamGroup> paramGroups = config.ParamGroups;

		int index = 0;

		this.tabPages = new List<TabPage>();
		this.tabControl = new TabControl();
		this.tabControl.SuspendLayout();
		this.tabControl.Location = new Point(MARGIN + 0, MARGIN + 0);
		this.tabControl.Name = "parameter groups";
		this.tabControl.SelectedIndex = 0;
		this.tabControl.Size = new Size(SIZE_X, SIZE_Y);
		this.tabControl.TabIndex = 0;
		this.tabControl.ResumeLayout(false);
		this.tabControl.Dock = DockStyle.Fill;
		this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);

        this.subTabControl = new List<TabControl>();
        this.subTabPages = new List<TabPage>();
        this.subTabIndexes = new List<int>();
        this.subTabIndex = new List<int>();

        // Groups above the user's level get no page; index counts only the pages made, so the
        // positions stored in subTabIndexes match Controls positions.
        foreach (ParamGroup paramGroup in paramGroups)
		{
			if (paramGroup.UserLevel <= user.CurrentUserLevel)
			{
				TabPage tabPage = new TabPage();
				tabPage.Location = new Point(MARGIN, MARGIN);
				tabPage.Name = paramGroup.Ident;
				tabPage.Padding = new Padding(3);
				tabPage.TabIndex = 0;
				tabPage.Text = Txt.GetToken(paramGroup.Name);
				tabPage.UseVisualStyleBackColor = true;
				tabPage.ResumeLayout(false);

				tabPage.AutoScroll = true;

                // A group with subgroups gets an inner TabControl with one page per subgroup name,
                // and its outer page holds only that control.
                if (paramGroup.SubGroups.Count != 0)
                {
                    subTabIndexes.Add(index);

                    TabControl subTabControl = new TabControl();
                    subTabControl.SuspendLayout();
                    subTabControl.Location = new Point(MARGIN + 0, MARGIN + 0);
                    subTabControl.Name = "sub parameter groups";
                    subTabControl.SelectedIndex = 0;
                    subTabControl.Size = new Size(SIZE_X, SIZE_Y);
                    subTabControl.TabIndex = 0;
                    subTabControl.ResumeLayout(false);
                    subTabControl.Dock = DockStyle.Fill;
                    subTabControl.SelectedIndexChanged += new EventHandler(this.subTabControl_SelectedIndexChanged);

                    for (int subPage = 0; subPage < paramGroup.SubGroups.Count; subPage++)
                    {
                        TabPage tabPage2 = new TabPage();
                        tabPage2.Location = new Point(MARGIN, MARGIN);
                        tabPage2.Name = paramGroup.SubGroups[subPage];
                        tabPage2.Padding = new Padding(3);
                        tabPage2.TabIndex = 0;
                        tabPage2.Text = Txt.GetToken(paramGroup.SubGroups[subPage]);
                        tabPage2.UseVisualStyleBackColor = true;
                        tabPage2.ResumeLayout(false);
                        tabPage2.AutoScroll = true;

                        subTabControl.Controls.Add(tabPage2);

                        subTabPages.Add(tabPage2);
                    }

                    tabPage.Controls.Add(subTabControl);

                    this.subTabControl.Add(subTabControl);
                }

                index++;

                this.tabControl.Controls.Add(tabPage);

                this.tabPages.Add(tabPage);

                // Every visible group starts with sub page 0 selected, whether or not it has
                // subgroups, so subTabIndex stays aligned with the pages.
                subTabIndex.Add(0);
            }
		}

		TabPage measTabPage = new TabPage();
		measTabPage.Location = new Point(MARGIN, MARGIN);
		measTabPage.Name = "Measurements";
		measTabPage.Padding = new Padding(3);
		measTabPage.TabIndex = 0;
		measTabPage.Text = Txt.GetText("Tk:ElroRel:TITLE_TELEGRAMS");
		measTabPage.UseVisualStyleBackColor = true;
		measTabPage.ResumeLayout(false);

		measTabPage.AutoScroll = true;

		// Sixteen labels 30 px apart, from y 30 down to y 480, are always built even when the page
		// is not added.
		this.labelChannel = new Label[MAX_CHANNEL];
		currentChannel = 0;
		for(int i = 0; i < MAX_CHANNEL; i++)
		{
			this.labelChannel[i] = new Label();
			this.labelChannel[i].Font = new Font("Courier New",10,FontStyle.Regular);
			this.labelChannel[i].Location = new Point(30,  30 + i*30);
			this.labelChannel[i].Size = new Size(800,25);
			measTabPage.Controls.Add(this.labelChannel[i]);
		}

        // When added, the measurement page is always the last tab, which is what the MeasTab
        // checks elsewhere rely on.
        if (config.MeasTab == 1 || config.MeasTab == -1)
        {
            this.tabControl.Controls.Add(measTabPage);
        }


        this.clientPanel.Controls.Add(this.tabControl);

		this.tabControl.ResumeLayout(true);
	}

	/// <summary>
	/// Reads the module data afresh on every tab change, then lays out the new page.
	/// </summary>
	private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
	{
        int i = 0;
        MelvatecModInt modInt = MelvatecModInt.GetInstance();
        modInt.ReadModuleData(deviceSelectPanel.GetSelectedDevice());
        Config config = Data.GetConfig();
        if (tabControl.SelectedIndex >= 0)
        {
            if(config.MeasTab == 1 || config.MeasTab == -1)
                i = (tabControl.TabPages.Count - 1);
            else
                i = tabControl.TabPages.Count;

            // Selecting the last tab turns stillConnected off, which disables the File menu items
            // on the measurement page.
            if (tabControl.TabCount - 1 == tabControl.SelectedIndex)
            {
                stillConnected = false;
            }
            else
            {
                stillConnected = true;
            }

            // Group pages are scrolled back to the left edge before layout.
            if (tabControl.SelectedIndex < i)
            {
                TabPage tabPage = (TabPage)tabControl.GetControl(tabControl.SelectedIndex);
                tabPage.HorizontalScroll.Value = 0;
                tabPage.HorizontalScroll.Value = 0;
                CalcLayout(Data.GetConfig());
                this.Refresh();
            }

            // For a page with sub pages the refresh is forced, because its sub page selection may
            // differ from the last visit.
            if (GetSubTabRealIndex(tabControl.SelectedIndex) != -1)
            {
                forceUpdate[tabControl.SelectedIndex] = true;
                CalcLayout(Data.GetConfig());
            }

            // gainIndexUpdate holds positions on the previous page, so it is cleared and collected
            // again on the next tick.
            gainIndexUpdate.Clear();
            firstGainUpdated = true;
        }
    }

    /// <summary>
    /// Stores the chosen sub page under the outer tab position, forces a refresh of that tab and
    /// lays out the new sub page.
    /// </summary>
    private void subTabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
        int index = GetSubTabRealIndex(tabControl.SelectedIndex);
        if (index >= 0)
        {
            if (subTabControl[index].SelectedIndex >= 0)
            {
                subTabIndex[tabControl.SelectedIndex] = subTabControl[index].SelectedIndex;

                forceUpdate[tabControl.SelectedIndex] = true;

                CalcLayout(Data.GetConfig());
                this.Refresh();
            }
        }
    }

    private void beendenToolStripMenuItem_Click_1(object sender, EventArgs e)
	{
		Close();
	}

	private void überToolStripMenuItem_Click_1(object sender, EventArgs e)
	{
		About show = new About();
		show.Show();
	}

	private void OnLayout(object sender, LayoutEventArgs e)
	{
	}

    /// <summary>
    /// Suspends layout on the menu, splitter, status strip and form while status and tabs are
    /// rebuilt, then resumes them together.
    /// </summary>
    public void SelectDevice(int device, MelvatecModInt.DEV_INFO_TYPE deviceInfo)
    {
        MelvatecModInt.GetInstance().SetSelectedDevice(device, deviceInfo);

        this.menuStrip1.SuspendLayout();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.statusStrip1.SuspendLayout();
        this.SuspendLayout();

        // The status shows connected or disconnected according to the module interface after the
        // device is set.
        if (MelvatecModInt.GetInstance().IsConnected())
        {
            SetConnectedText(EnumConn.CONNECTED);
        }
        else
        {
            SetConnectedText(EnumConn.DISCONNECTED);
        }

        UpdateTabs();

        this.menuStrip1.ResumeLayout();
        this.splitContainer1.Panel1.ResumeLayout();
        this.splitContainer1.Panel2.ResumeLayout();
        this.splitContainer1.ResumeLayout();
        this.statusStrip1.ResumeLayout();
        this.splitContainer1.PerformLayout();
        // buttonPanel and groupBox1 are the controls just recreated by UpdateTabs, so their layout
        // is performed after the rebuild.
        this.buttonPanel.PerformLayout();
        this.groupBox1.PerformLayout();
        this.ResumeLayout(true);
    }

    /// <summary>
    /// Runs on the form's timer: clears an old status message, returns to the device panel on lost
    /// connection, and otherwise either reads one telegram channel or refreshes the selected page.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
        if (errorTime > 0)
        {
            // 1000 * 1000 * 100 ticks of 100 ns each is 10 seconds.
            if ((DateTime.Now.Ticks - errorTime) > 1000 * 1000 * 100)
            {
                toolStripStatusLabel2.Text = "";
                errorTime = 0;
            }
        }

        if (!MelvatecModInt.GetInstance().IsConnected())
        {
            // Invoke needs a window handle, so the tick waits until the handle exists.
            while (!this.IsHandleCreated)
            {
                System.Threading.Thread.Sleep(100);
            }

            // Pending forced refreshes are dropped; DisplaySelectedDevice sets them all again for
            // the next device.
            if (forceUpdate != null)
            {
                for (int i = 0; i < forceUpdate.Length; i++)
                {
                    forceUpdate[i] = false;
                }
            }

            // Invoke from the UI thread runs ShowSelectDeviceForm right away, which also stops the
            // timer.
            this.Invoke(new MethodInvoker(ShowSelectDeviceForm));
            return;
        }

        Config config = Data.GetConfig();

        if (tabControl != null)
        {
            if (tabControl.Controls.Count > 0)
            {
                var tabIndex = tabControl.SelectedIndex;

                int i;
                if (config.MeasTab == 1 || config.MeasTab == -1)
                {
                    i = tabControl.Controls.Count - 1;
                }
                else
                {
                    i = tabControl.Controls.Count;
                }

                // On the measurement page one channel is read per tick, so all 16 are updated
                // every 16 ticks.
                if (tabIndex == i)
                {

                    // A measurement page at position 0 means no group pages, and nothing is read.
                    if (tabIndex == 0)
                    {
                        return;
                    }

                    String teleText = MelvatecModInt.GetInstance().ReadMeasurement(this.currentChannel);
                    if ((teleText != null) && (channelText != null))
                    {
                        // Empty or missing text leaves the label as it was; the channel still
                        // advances.
                        if (teleText.Length > 0)
                        {
                            try
                            {
                                if (currentChannel >= 0 && currentChannel < labelChannel.Length)
                                {
                                    labelChannel[currentChannel].Text = channelText + " " + currentChannel.ToString() + ": " + teleText;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // After channel 15, (15 + 1) % 16 gives 0.
                    currentChannel = (currentChannel + 1) % MAX_CHANNEL;
                }
                else
                {
                    // forceUpdate holds one flag per visible tab and is consumed once. It sets
                    // MelvatecModInt.ForceUpdate for this pass, and that is cleared again after the
                    // loop.
                    if (forceUpdate[tabIndex])
                    {
                        forceUpdate[tabIndex] = false;
                        MelvatecModInt.GetInstance().ForceUpdate = true;
                    }

                    if (Data.GetConfig().ParamGroups.Count > 0)
                    {

                        Control.ControlCollection controls;

                        if (ParamSubGroupsCnt[tabIndex] != 0)
                        {
                            if (GetSubTabRealIndex(tabIndex) != -1)
                            {
                                var subTab = subTabControl[GetSubTabRealIndex(tabIndex)];
                                controls = subTab.GetControl(subTabIndex[tabIndex]).Controls;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            controls = tabControl.GetControl(tabIndex).Controls;
                        }


                        // Sending is disabled while the components update their values and turned
                        // on again after the loop.
                        MelvatecModInt.GetInstance().SendEnabled = false;
                        for (int j = 0; j < controls.Count; j++)
                        {
                            ParamComponent paramComp = (ParamComponent)controls[j];

                            if (!paramComp.UpdateValue())
                            {
                                errorCount++;
                            }
                            else
                            {
                                errorCount = 0;
                            }

                            // The C reference is resolved on every pass: the group is found by
                            // Ident equal to the upper-cased RefCGroup, cgroup is its index in
                            // config.ParamGroups, and within that group the parameter name must
                            // equal the upper-cased RefCParam.
                            if (paramComp.GetParam().RefCGroup != null && paramComp.GetParam().RefCParam != null)
                            {
                                int cgroup = 0;
                                bool found = false;
                                foreach (ParamGroup pGroups in config.ParamGroups)
                                {
                                    if(pGroups.Ident.Equals(paramComp.GetParam().RefCGroup.ToUpper()))
                                    {
                                        foreach (var param in config.Parameters)
                                        {
                                            if (cgroup == param.Group)
                                            {
                                                if (paramComp.GetParam().RefCParam.ToUpper().Equals(param.Name))
                                                {
                                                    paramComp.GetParam().ResultRefC = MelvatecModInt.GetInstance().GetParamValue(param);

                                                    // For a SelectParam the result is also assigned
                                                    // through the SelectParam type.
                                                    if (typeof(SelectParam).Equals(paramComp.GetParam().GetType()))
                                                    {
                                                        ((SelectParam) paramComp.GetParam()).ResultRefC = MelvatecModInt.GetInstance().GetParamValue(param);
                                                    }
                                                    found = true;
                                                }
                                            }
                                        }
                                    }

                                    cgroup++;

                                    if (found)
                                    {
                                        break;
                                    }
                                }
                            }

                            // A and B references are resolved for one component per pass: the
                            // first pass only records positions, later passes handle the entry at
                            // gainUpdateCurrIndex, so with three such components each is refreshed
                            // every third tick.
                            if (paramComp.GetParam().RefAGroup != null && paramComp.GetParam().RefAParam != null && paramComp.GetParam().RefBGroup != null && paramComp.GetParam().RefBParam != null)
                            {
                                if (firstGainUpdated)
                                {
                                    gainIndexUpdate.Add(j);
                                    gainUpdated = true;
                                }
                                else
                                {
                                    if (j == gainIndexUpdate[gainUpdateCurrIndex])
                                    {
                                        gainUpdated = true;
                                        int group = 0;
                                        bool found = false;
                                        foreach (ParamGroup pGroups in config.ParamGroups)
                                        {
                                            if (pGroups.Ident.Equals(paramComp.GetParam().RefAGroup.ToUpper()))
                                            {
                                                foreach (var param in config.Parameters)
                                                {
                                                    if (group == param.Group)
                                                    {
                                                        if (paramComp.GetParam().RefAParam.ToUpper().Equals(param.Name))
                                                        {
                                                            paramComp.GetParam().ResultRefA = MelvatecModInt.GetInstance().GetParamValue(param);

                                                            if (typeof(SelectParam).Equals(paramComp.GetParam().GetType()))
                                                            {
                                                                ((SelectParam)paramComp.GetParam()).ResultRefA = MelvatecModInt.GetInstance().GetParamValue(param);
                                                            }
                                                            found = true;
                                                        }
                                                    }
                                                }
                                            }

                                            group++;

                                            if (found)
                                            {
                                                break;
                                            }
                                        }

                                        // The B lookup repeats the A lookup with the group counter
                                        // and found flag reset.
                                        group = 0;
                                        found = false;
                                        foreach (ParamGroup pGroups in config.ParamGroups)
                                        {
                                            if (pGroups.Ident.Equals(paramComp.GetParam().RefBGroup.ToUpper()))
                                            {
                                                foreach (var param in config.Parameters)
                                                {
                                                    if (group == param.Group)
                                                    {
                                                        if (paramComp.GetParam().RefBParam.ToUpper().Equals(param.Name))
                                                        {
                                                            paramComp.GetParam().ResultRefB = MelvatecModInt.GetInstance().GetParamValue(param);

                                                            if (typeof(SelectParam).Equals(paramComp.GetParam().GetType()))
                                                            {
                                                                ((SelectParam)paramComp.GetParam()).ResultRefB = MelvatecModInt.GetInstance().GetParamValue(param);
                                                            }
                                                            found = true;
                                                        }
                                                    }
                                                }
                                            }

                                            group++;

                                            if (found)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The cycle advances once per pass and wraps: with three entries, index 2
                        // goes to 3 and back to 0.
                        if (gainUpdated)
                        {
                            firstGainUpdated = false;
                            gainUpdateCurrIndex++;
                            if (gainUpdateCurrIndex >= gainIndexUpdate.Count)
                            {
                                gainUpdateCurrIndex = 0;
                            }
                            gainUpdated = false;
                        }

                        MelvatecModInt.GetInstance().SendEnabled = true;

                        MelvatecModInt.GetInstance().ForceUpdate = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores help visibility, window geometry and state into the settings, persists the
    /// application settings, then shuts the module interface down.
    /// </summary>
    private void CloseApplication(object sender, FormClosingEventArgs e)
    {
        //Store Settings
        KlaSettings data = KlaSettings.GetInstance();

        if (showHelpToolStripMenuItem.CheckState == CheckState.Checked)
        {
            data.ShowHelp = true;
        }
        else
        {
            data.ShowHelp = false;
        }

        // Size and location are taken only in the Normal state, so a maximized window keeps its
        // last normal geometry.
        if (this.WindowState == FormWindowState.Normal)
        {
            data.FrameSize = this.Size;
            data.FrameLoc = this.Location;
        }

        // A minimized window is stored as Normal, so the constructor never restores a minimized
        // window.
        if (this.WindowState == FormWindowState.Maximized)
        {
            data.FrameState = (int)FormWindowState.Maximized;
        }
        else
        {
            data.FrameState = (int)FormWindowState.Normal;
        }

        Properties.Settings.Default.Save();

		MelvatecModInt.GetInstance().Exit();
    }


	/// <summary>
	/// The settings dialog can change the user level; it is put back when the dialog is not
	/// confirmed with OK.
	/// </summary>
	private void settingsToolStripMenuItem1_Click(object sender, EventArgs e)
	{
		UserLevel user_level = user.CurrentUserLevel;
		bool isSuper = user.isSuperUser();

		SettingsForm settings = new SettingsForm();

		if(settings.ShowDialog(this)== DialogResult.OK)
		{
			//change language
			if(KlaSettings.GetInstance().Language != settings.GetLanguage())
			{
			    // Txt switches to the new language only long enough to show the notice in it, then
			    // returns to the current one, so the open window keeps its texts and only the
			    // stored language changes.
			    Txt.SetTxt(settings.GetLanguage());
			    MessageBox.Show(
				Txt.GetText("Tk:ElroRel:MSG_LANG_CHANGED1")+" "+
				settings.GetLanguageTxt() + "\n\n"+
				Txt.GetText("Tk:ElroRel:MSG_LANG_CHANGED2")
				,
				Txt.GetText("Tk:ElroRel:LANG_SETTING"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Information
				);

			    Txt.SetTxt(KlaSettings.GetInstance().Language);

			    KlaSettings.GetInstance().Language = settings.GetLanguage();
			}
		}
		else
		{
			// restore user level
			user.CurrentUserLevel = user_level;
		}
	}



    /// <summary>
    /// Shows or hides the components placed directly on one outer page by the user's level;
    /// components on sub pages are not touched, and an out-of-range index does nothing.
    /// </summary>
    private void UpdateParameters(int tabIndex)
	{
        if(tabIndex < 0 || tabControl.Controls.Count <= tabIndex)
        {
            return;
        }

        foreach(var c1 in tabControl.GetControl(tabIndex).Controls)
        {
            if (c1.GetType().IsSubclassOf(typeof(ParamComponent)))
            {
                var c = (ParamComponent)c1;
                if (c.GetUserLevel() <= user.CurrentUserLevel)
                {
                    c.Visible = true;
                }
                else
                {
                    c.Visible = false;
                }
            }
        }
	}

	/// <summary>
	/// Only controls whose type is exactly CommandButton are shown or hidden by their command's
	/// level; the ReturnButton stays as it is.
	/// </summary>
	private void UpdateCommandButtons()
	{
        foreach(var c1 in buttonPanel.Controls)
        {
            if (typeof(CommandButton).Equals(c1.GetType()))
            {
                var c = (CommandButton)c1;
                if (c.Command.UserLevel <= user.CurrentUserLevel)
                {
                    c.Visible = true;
                }
                else
                {
                    c.Visible = false;
                }
            }
        }
	}

	/// <summary>
	/// Rebuilds the client panel: tabs, parameter components, command box and logo, then drops
	/// empty pages and lays out the selected one.
	/// </summary>
	private void UpdateTabs()
	{
		this.clientPanel.Controls.Clear();

        Config config = Data.GetConfig();

        AddTabs(config);

        ParamSubGroupsCnt.Clear();

        int index = 0;
        int allIndex = 0;
        // With groups A visible, B hidden and C visible, AddParams gets (0, 0) for A and (1, 2)
        // for C, and ParamSubGroupsCnt gets one entry per page.
        foreach (ParamGroup paramGroup in config.ParamGroups)
        {
            if (paramGroup.UserLevel <= user.CurrentUserLevel)
            {
                ParamSubGroupsCnt.Add(paramGroup.SubGroups.Count);

                AddParams(config, index, allIndex);

                index++;
            }
            allIndex++;
        }

        AddCommands(config);

		// to make space for the bitmap on the GUI
        Panel pic_panel = new Panel();

        pictureBox1 = new PictureBox();
		// A base directory of "." reads the logo from Config below it; any other base reads it
		// from ElroRel\Config.
		if (Utils.GetBaseDir().CompareTo(".") == 0)
		{
			pictureBox1.Image = new Bitmap(File.OpenRead(Utils.GetBaseDir() + "\\Config\\KlaricLogo.bmp"));
		}
		else
		{
			pictureBox1.Image = new Bitmap(File.OpenRead(Utils.GetBaseDir() + "\\ElroRel\\Config\\KlaricLogo.bmp"));
		}
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Location = new Point(0, 0);
        pictureBox1.Size = pictureBox1.Image.Size;
        pictureBox1.Dock = DockStyle.Right;
        pictureBox1.TabIndex = 3;
        pictureBox1.TabStop = false;

		// Keeps the left pane at least 50 px wider than the logo.
		splitContainer1.Panel1MinSize = pictureBox1.Width + 50; // so the logo can,t be covered by the tabControl

        pic_panel.Controls.Add(pictureBox1);

        pic_panel.Dock = DockStyle.Right;
        pic_panel.Size = pictureBox1.Size;

        // The logo panel sits on the right side of the command box.
        groupBox1.Controls.Add(pic_panel);

        UpdateParameters(tabControl.SelectedIndex);

		UpdateCommandButtons();

		// Pages without any component are dropped after all parameters have been placed. A page
		// holding a sub TabControl always has one control and is kept. The lists indexed by tab
		// position drop the page's entry too, so the pages after it keep theirs.
		for( int i = 0;i< tabPages.Count;i++)
		{
		  if(tabPages[i].Controls.Count == 0)
		  {
		    tabControl.Controls.Remove(tabPages[i]);
		    tabPages.RemoveAt(i);
		    ParamSubGroupsCnt.RemoveAt(i);
		    subTabIndex.RemoveAt(i);
		    // Removing page 1 turns a stored position 3 into 2; i is stepped back so the page that
		    // moved into slot i is checked too.
		    subTabIndexes = subTabIndexes.ConvertAll(tab => tab > i ? tab - 1 : tab);
		    i--;
		  }
		}

		// Layout runs once after pruning, so it sees the final page positions.
		CalcLayout(Data.GetConfig());
	}

	private void connectToolStripMenuItem_Click(object sender, EventArgs e)
	{
	}

	private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
	{
	}

    /// <summary>
    /// Toggles the help pane: unchecked collapses it by moving the splitter to the full width,
    /// checked restores the stored width from the right edge, with storing turned off meanwhile.
    /// </summary>
    private void showHelpToolStripMenuItem_Click(object sender, EventArgs e)
    {
        this.saveSplitterPos = false;
        if (showHelpToolStripMenuItem.CheckState == CheckState.Checked)
        {
            showHelpToolStripMenuItem.CheckState = CheckState.Unchecked;
            splitContainer1.SplitterDistance = this.Bounds.Width;
        }
        else
        { 
            showHelpToolStripMenuItem.CheckState = CheckState.Checked;
            splitContainer1.SplitterDistance = (this.Bounds.Width - KlaSettings.GetInstance().SplitterPosition);
        }
        this.saveSplitterPos = true;
    }

    /// <summary>
    /// A user move that leaves the help pane over 20 px wide stores its width: a 1000 px form with
    /// the splitter at 650 stores 350. The logo is then centred in the left pane.
    /// </summary>
    private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
    {
        if (saveSplitterPos)
        {
            if(this.Bounds.Width - splitContainer1.SplitterDistance > 20)
            {
                showHelpToolStripMenuItem.CheckState = CheckState.Checked;
                KlaSettings.GetInstance().SplitterPosition = this.Bounds.Width - splitContainer1.SplitterDistance;
            }
        }

        // pictureBox1 is created by UpdateTabs, which runs before the constructor first sets the
        // splitter distance.
        pictureBox1.Location = new Point((splitContainer1.SplitterDistance - pictureBox1.Size.Width - 20) / 2, 0);

        this.PerformLayout();
        this.Refresh();
    }

    private void splitContainer1_Layout(object sender, LayoutEventArgs e)
    {
        this.Refresh();
    }

    /// <summary>
    /// Null or empty names do nothing. ".txt" is appended and three files are tried in order:
    /// module folder with signature prefix, module folder, then the language folder itself; the
    /// first that exists fills the help pane.
    /// </summary>
    public void SetHelp(String helpFile)
    {
        if (helpFile == null)
        {
            return;
        }

        if (helpFile.Length == 0)
        {
            return;
        }

        String filename = "";

        // A help name "Gain" is looked up as "Gain.txt".
        helpFile = helpFile + ".txt";

        // Locale help file
        if (Utils.GetBaseDir().Equals("."))
        {
            filename = Utils.GetBaseDir() + (langFilePath + Txt.GetCurrentLanguage() + "\\" + MelvatecModInt.GetInstance().GetModuleDir() + MelvatecModInt.GetInstance().GetSignatureString() + "_" + helpFile);
        }
        else
        {
            filename = Utils.GetBaseDir() + ("\\ElroRel\\Help\\" + Txt.GetCurrentLanguage() + "\\" + MelvatecModInt.GetInstance().GetModuleDir() + MelvatecModInt.GetInstance().GetSignatureString() + "_" + helpFile);
        }

        if (File.Exists(filename))
        {
            StreamReader sr = File.OpenText(filename);
            string text = sr.ReadToEnd();
            sr.Close();
            richTextBox1.Text = text;
            return;
        }

        // second search without signature
        if (Utils.GetBaseDir().Equals("."))
        {
            filename = Utils.GetBaseDir() + (langFilePath + Txt.GetCurrentLanguage() + "\\" + MelvatecModInt.GetInstance().GetModuleDir() + helpFile);
        }
        else
        {
            filename = Utils.GetBaseDir() + ("\\ElroRel\\Help\\" + Txt.GetCurrentLanguage() + "\\" + MelvatecModInt.GetInstance().GetModuleDir() + helpFile);
        }

        if (File.Exists(filename))
        {
            StreamReader sr = File.OpenText(filename);
            string text = sr.ReadToEnd();
            sr.Close();
            richTextBox1.Text = text;
            return;
        }

        //third try
        if (Utils.GetBaseDir().Equals("."))
        {
            filename = Utils.GetBaseDir() + (langFilePath + Txt.GetCurrentLanguage() + "\\" + helpFile);
        }
        else
        {
            filename = Utils.GetBaseDir() + ("\\ElroRel\\Help\\" + Txt.GetCurrentLanguage() + "\\" + helpFile);
        }

        if (File.Exists(filename))
        {
            StreamReader sr = File.OpenText(filename);
            string text = sr.ReadToEnd();
            sr.Close();
            richTextBox1.Text = text;
            return;
        }

        // When no file exists the error is shown and the help pane is blanked.
        ErrorHandler.ShowError("Tk:ElroRel:ERR_HELP_NOT_FOUND", helpFile);
        richTextBox1.Text = "";
    }

    /// <summary>
    /// The stamp lets timer1_Tick clear the message ten seconds later.
    /// </summary>
    public void SetError(String text)
    {
        toolStripStatusLabel2.Text = text;
        errorTime = DateTime.Now.Ticks;
    }

    /// <summary>
    /// Shows the update dialog modeless, runs the update, and on success offers to restart the
    /// module interface with the new files; any exception is shown as a message.
    /// </summary>
    private void UpdateDatFilesToolStripMenuItem_Click(object sender, EventArgs e)
    {

        try
        {
            DatFilesUpdateForm datFilesDialog = new DatFilesUpdateForm();
            datFilesDialog.Show();

            bool success = datFilesDialog.StartUpdate();

            if (success)
            {

                var dlg_result = MessageBox.Show("Apply the new config now?", "Update Dat Files", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                datFilesDialog.Close();

                if (dlg_result == DialogResult.Yes)
                {
                    // The module interface is shut down and initialised again from the base
                    // directory; the tabs are not rebuilt here.
                    MelvatecModInt.GetInstance().Exit();

                    string dir = Utils.GetBaseDir();
                    if (!MelvatecModInt.GetInstance().Init(dir))
                    {
                        ErrorHandler.ShowError("Tk:ElroRel:ERR_SERIAL");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// The About dialog is shown modally.
    /// </summary>
    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        About show = new About();
        show.ShowDialog();
    }

    private void toolStripStatusLabel2_Click(object sender, EventArgs e)
    {

    }

    private void toolStripStatusLabel1_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Reads module data before applying the chosen file, then reports either the failing file
    /// name, line number and line text, or that the file was loaded.
    /// </summary>
    private void loadToolStripMenuItem_Click(object sender, EventArgs e)
    {
     
        FileDialog fileDialog = new OpenFileDialog();
        fileDialog.CheckFileExists = true;
        fileDialog.RestoreDirectory = true;
		fileDialog.Filter = Txt.GetText("Tk:ElroRel:FILE_FILTER");
        if (fileDialog.ShowDialog() == DialogResult.OK)
        {
            MelvatecModInt modInt = MelvatecModInt.GetInstance();
            modInt.ReadModuleData(deviceSelectPanel.GetSelectedDevice());
            Data.GetConfig();

			ParamFileReader fileReader = new ParamFileReader();
			// true selects the base reader's full read, including calibration values.
			fileReader.ReadFile(this.tabControl, fileDialog.FileName, true);	// read all parameters
			if(fileReader.CheckError().Equals("Error_Load"))
			{
				//Probalby the datfile does not belong to selected module.
				MessageBox.Show(
					Txt.GetText("Tk:ElroRel:MISSING_INSTANCE") + " \n\n\n" +
					fileReader.FileName.Substring(fileReader.FileName.LastIndexOf('\\')+1) + " "+
					Txt.GetText("Tk:ElroRel:IN")+" "+
					Txt.GetText("Tk:ElroRel:LINE")+" "+
					fileReader.LineNr.ToString()+"\n"+
					fileReader.Line,
				Txt.GetText("Tk:All:ERROR_TITLE"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
			}
			else
			{
				// Only the part of the path after the last backslash is shown.
				MessageBox.Show(fileReader.FileName.Substring(fileReader.FileName.LastIndexOf('\\')+1)+ " "+Txt.GetText("Tk:ElroRel:LOADED"),
				Txt.GetText("Tk:ElroRel:FEEDBACK"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
            }

        }
    }

	/// <summary>
	/// Same as the plain load, except the reader is told to skip calibration values.
	/// </summary>
	private void loadKalibToolStripMenuItem_Click(object sender, EventArgs e)
	{
		FileDialog fileDialog = new OpenFileDialog();
		fileDialog.CheckFileExists = true;
		fileDialog.RestoreDirectory = true;
		fileDialog.Filter = Txt.GetText("Tk:ElroRel:FILE_FILTER");
		if (fileDialog.ShowDialog() == DialogResult.OK)
		{
			MelvatecModInt modInt = MelvatecModInt.GetInstance();
			modInt.ReadModuleData(deviceSelectPanel.GetSelectedDevice());
			Data.GetConfig();

			ParamFileReader fileReader = new ParamFileReader();
			fileReader.ReadFile(this.tabControl, fileDialog.FileName, false);	// read all parameters - except calib values!
			if(fileReader.CheckError().Equals("Error_Load"))
			{
				//Probalby the datfile does not belong to selected module.
				MessageBox.Show(
					Txt.GetText("Tk:ElroRel:MISSING_INSTANCE") + " \n\n\n" +
					fileReader.FileName.Substring(fileReader.FileName.LastIndexOf('\\')+1) + " "+
					Txt.GetText("Tk:ElroRel:IN")+" "+
					Txt.GetText("Tk:ElroRel:LINE")+" "+
					fileReader.LineNr.ToString()+"\n"+
					fileReader.Line,
					Txt.GetText("Tk:All:ERROR_TITLE"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			else
			{
				MessageBox.Show(fileReader.FileName.Substring(fileReader.FileName.LastIndexOf('\\')+1)+ " "+Txt.GetText("Tk:ElroRel:LOADED"),
					Txt.GetText("Tk:ElroRel:FEEDBACK"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}
	}


	/// <summary>
	/// Proposes BACKUP_&lt;module&gt;_0x&lt;signature&gt;_SN&lt;serial&gt;.dat as the name and
	/// writes one section per group page, with one NAME=value line per component.
	/// </summary>
	private void saveToolStripMenuItem_Click(object sender, EventArgs e)
    {
        FileDialog fileDialog = new SaveFileDialog();
        fileDialog.RestoreDirectory = true;

        char[] unwanted = { ',', '.', ' ', '\0' };

        MelvatecModInt modInt = MelvatecModInt.GetInstance();
        modInt.ReadModuleData(deviceSelectPanel.GetSelectedDevice());
        string signHexStr;

        int signature = modInt.GetSignature();
        // X08 gives eight upper-case hex digits, so signature 6699 becomes "00001A2B".
        signHexStr = signature.ToString("X08");
        string serial = modInt.GetSerialNumber();

        string module = modInt.GetModuleName();
        // Slashes in the module name would be read as folders, so they become underscores.
        module = module.Replace("/", "_");
        module = module.Replace("\\", "_");

        int selectedIndex = this.tabControl.SelectedIndex;
        string name;

        name = tabControl.TabPages[selectedIndex].Name;

        if (name.StartsWith("Tk:"))
        {
            name = name.Substring(3);
        }

        string filename = "BACKUP_" + module + "_0x" + signHexStr + "_SN" + serial + FILENAME_EXTENTION;
        fileDialog.Filter = Txt.GetText("Tk:ElroRel:FILE_FILTER");
        fileDialog.FileName = filename;
        if (fileDialog.ShowDialog() == DialogResult.OK)
        {
            Config config = Data.GetConfig();

            filename = fileDialog.FileName;
            StreamWriter writer = null;
            try
            {
                writer = new StreamWriter(filename);
                DateTime now = DateTime.Now;
                // Header line with signature, date and time.
                writer.WriteLine("// Signature: " + signHexStr + " Date: " + now.ToShortDateString() + " Time: " + now.ToShortTimeString());
                int i;
                // i stops before the measurement page, which holds no parameters.
                if (config.MeasTab == 1 || config.MeasTab == -1)
                {
                    i = (tabControl.Controls.Count - 1);
                }
                else
                {
                    i = tabControl.Controls.Count;
                }
                for(int tabIndex = 0;tabIndex<i;tabIndex++)
                {
                    // Groups whose Save is "NO", in any letter case, are left out; a missing Save
                    // means the group is saved. Hidden and dropped groups have no page, so the
                    // group is found by the page name, which is its Ident.
                    ParamGroup paramGroup = config.ParamGroups.Find(group => group.Ident == tabControl.TabPages[tabIndex].Name);
                    if (paramGroup.Save == null || !paramGroup.Save.ToUpper().Equals("NO"))
                    {
                        writer.WriteLine("[" + tabControl.TabPages[tabIndex].Name + "]");

                        Control.ControlCollection controls;

                        if (ParamSubGroupsCnt[tabIndex] != 0)
                        {
                            int subIndex = GetSubTabRealIndex(tabIndex);

                            // Pages with subgroups are written from every sub page in turn, under
                            // the one group section.
                            for (int i2 = 0; i2 < paramGroup.SubGroups.Count; i2++)
                            {
                                controls = subTabControl[subIndex].GetControl(i2).Controls;

                                for (int i1 = 0; i1 < controls.Count; i1++)
                                {
                                    Param param = ((ParamComponent)controls[i1]).GetParam();

                                    if (typeof(RangeParam).Equals(param.GetType()))
                                    {
                                        if (((RangeParam)param).Format == DisplayFormat.FORMAT_HEX)
                                        {
                                            // Hex-format range values are parsed as decimal and
                                            // written as "0x" plus upper-case hex: "255" becomes
                                            // "0xFF", which ParamFileReader reads back.
                                            int number = Int32.Parse(modInt.GetParamValue(param));
                                            string hexOutput = "0x" + number.ToString("X");
                                            writer.WriteLine(param.Name + "=" + hexOutput);
                                        }
                                        else
                                        {
                                            // Trailing commas, dots, spaces and NUL characters are
                                            // trimmed: "12. " is written as "12".
                                            writer.WriteLine(param.Name + "=" + modInt.GetParamValue(param).TrimEnd(unwanted));
                                        }
                                    }
                                    else
                                    {
                                        writer.WriteLine(param.Name + "=" + modInt.GetParamValue(param));
                                    }
                                }
                            }
                        }
                        else
                        {
                            controls = tabControl.GetControl(tabIndex).Controls;

                            for (int i1 = 0; i1 < controls.Count; i1++)
                            {
                                Param param = ((ParamComponent)controls[i1]).GetParam();

                                if (typeof(RangeParam).Equals(param.GetType()))
                                {
                                    if (((RangeParam)param).Format == DisplayFormat.FORMAT_HEX)
                                    {
                                        int number = Int32.Parse(modInt.GetParamValue(param));
                                        string hexOutput = "0x" + number.ToString("X");
                                        writer.WriteLine(param.Name + "=" + hexOutput);
                                    }
                                    else
                                    {
                                        writer.WriteLine(param.Name + "=" + modInt.GetParamValue(param).TrimEnd(unwanted));
                                    }
                                }
                                else
                                {
                                    writer.WriteLine(param.Name + "=" + modInt.GetParamValue(param));
                                }
                            }
                        }

                        // A blank line separates the sections.
                        writer.WriteLine("");
                    }
                }
                writer.Close();
                MessageBox.Show(Txt.GetText("Tk:ElroRel:SAVED_DATA"),
                Txt.GetText("Tk:ElroRel:SAVED"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            }
            catch (Exception)
            {
                // On any exception the writer is closed and the write error is shown; the saved
                // message appears only when the whole file was written.
                if (writer != null)
                {
                    writer.Close();
                }
                ErrorHandler.ShowError("Tk:ElroRel:ERR_FILE_WRITE", filename);
            }
        }
    }

    /// <summary>
    /// Both load items need a connection and a level other than OPERATOR, save needs only the
    /// connection, and the load without calibration is visible only at SYSTEM level.
    /// </summary>
    private void dateiToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
    {
        loadToolStripMenuItem.Enabled = stillConnected && (Data.GetInstance().ToolUser.CurrentUserLevel != UserLevel.OPERATOR);
        loadKalibToolStripMenuItem.Enabled = stillConnected && (Data.GetInstance().ToolUser.CurrentUserLevel != UserLevel.OPERATOR);
        saveToolStripMenuItem.Enabled = stillConnected;

        if (user.CurrentUserLevel == UserLevel.SYSTEM)
        {
            loadKalibToolStripMenuItem.Visible = true;
        }
        else
        {
            loadKalibToolStripMenuItem.Visible = false;
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // components holds timer1, so disposing it releases the timer.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Designer layout; the constructor replaces the menu texts at run time. FixedPanel Panel2
    /// keeps the help pane's width when the form is resized.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
        this.menuStrip1 = new MenuStrip();
        this.dateiToolStripMenuItem = new ToolStripMenuItem();
        this.loadToolStripMenuItem = new ToolStripMenuItem();
        this.loadKalibToolStripMenuItem = new ToolStripMenuItem();
        this.saveToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripSeparator2 = new ToolStripSeparator();
        this.beendenToolStripMenuItem = new ToolStripMenuItem();
        this.settingsToolStripMenuItem = new ToolStripMenuItem();
        this.settingsToolStripMenuItem1 = new ToolStripMenuItem();
        this.helpToolStripMenuItem = new ToolStripMenuItem();
        this.showHelpToolStripMenuItem = new ToolStripMenuItem();
        this.updateDatFilesToolStripMenuItem = new ToolStripMenuItem();
        this.überToolStripMenuItem = new ToolStripMenuItem();
        this.splitContainer1 = new SplitContainer();
        this.clientPanel = new Panel();
        this.richTextBox1 = new RichTextBox();
        this.statusStrip1 = new StatusStrip();
        this.toolStripStatusLabel1 = new ToolStripStatusLabel();
        this.toolStripModul = new ToolStripStatusLabel();
        this.toolStripStatusLabel2 = new ToolStripStatusLabel();
        this.timer1 = new System.Windows.Forms.Timer(this.components);
        this.menuStrip1.SuspendLayout();
        ((ISupportInitialize)(this.splitContainer1)).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.statusStrip1.SuspendLayout();
        this.SuspendLayout();
        // 
        // menuStrip1
        // 
        this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.dateiToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.helpToolStripMenuItem});
        this.menuStrip1.Location = new Point(0, 0);
        this.menuStrip1.Name = "menuStrip1";
        this.menuStrip1.RenderMode = ToolStripRenderMode.System;
        this.menuStrip1.Size = new Size(600, 24);
        this.menuStrip1.TabIndex = 0;
        this.menuStrip1.Text = "menuStrip1";
        // 
        // dateiToolStripMenuItem
        // 
        this.dateiToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.loadToolStripMenuItem,
            this.loadKalibToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripSeparator2,
            this.beendenToolStripMenuItem});
        this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
        this.dateiToolStripMenuItem.Size = new Size(37, 20);
        this.dateiToolStripMenuItem.Text = "File";
        this.dateiToolStripMenuItem.DropDownOpening += new EventHandler(this.dateiToolStripMenuItem_DropDownOpening);
        // 
        // loadToolStripMenuItem
        // 
        this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
        this.loadToolStripMenuItem.Size = new Size(100, 22);
        this.loadToolStripMenuItem.Text = "&Load";
        this.loadToolStripMenuItem.Click += new EventHandler(this.loadToolStripMenuItem_Click);
        // 
        // loadKalibToolStripMenuItem
        // 
        this.loadKalibToolStripMenuItem.Name = "loadKalibToolStripMenuItem";
        this.loadKalibToolStripMenuItem.Size = new Size(100, 22);
        this.loadKalibToolStripMenuItem.Text = "&Load";
        this.loadKalibToolStripMenuItem.Click += new EventHandler(this.loadKalibToolStripMenuItem_Click);
        // 
        // saveToolStripMenuItem
        // 
        this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
        this.saveToolStripMenuItem.Size = new Size(100, 22);
        this.saveToolStripMenuItem.Text = "&Save";
        this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
        // 
        // toolStripSeparator2
        // 
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        this.toolStripSeparator2.Size = new Size(97, 6);
        // 
        // beendenToolStripMenuItem
        // 
        this.beendenToolStripMenuItem.BackColor = SystemColors.Control;
        this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
        this.beendenToolStripMenuItem.Size = new Size(100, 22);
        this.beendenToolStripMenuItem.Text = "Exit";
        this.beendenToolStripMenuItem.Click += new EventHandler(this.beendenToolStripMenuItem_Click_1);
        // 
        // settingsToolStripMenuItem
        // 
        this.settingsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.settingsToolStripMenuItem1});
        this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
        this.settingsToolStripMenuItem.Size = new Size(61, 20);
        this.settingsToolStripMenuItem.Text = "Settings";
        // 
        // settingsToolStripMenuItem1
        // 
        this.settingsToolStripMenuItem1.Name = "settingsToolStripMenuItem1";
        this.settingsToolStripMenuItem1.Size = new Size(116, 22);
        this.settingsToolStripMenuItem1.Text = "Settings";
        this.settingsToolStripMenuItem1.Click += new EventHandler(this.settingsToolStripMenuItem1_Click);
        // 
        // helpToolStripMenuItem
        // 
        this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.showHelpToolStripMenuItem,
            this.updateDatFilesToolStripMenuItem,
            this.überToolStripMenuItem});
        this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        this.helpToolStripMenuItem.Size = new Size(44, 20);
        this.helpToolStripMenuItem.Text = "Help";
        // 
        // showHelpToolStripMenuItem
        // 
        this.showHelpToolStripMenuItem.Name = "showHelpToolStripMenuItem";
        this.showHelpToolStripMenuItem.Size = new Size(159, 22);
        this.showHelpToolStripMenuItem.Text = "Show help";
        this.showHelpToolStripMenuItem.Click += new EventHandler(this.showHelpToolStripMenuItem_Click);
        // 
        // updateDatFilesToolStripMenuItem
        // 
        this.updateDatFilesToolStripMenuItem.Name = "updateDatFilesToolStripMenuItem";
        this.updateDatFilesToolStripMenuItem.Size = new Size(159, 22);
        this.updateDatFilesToolStripMenuItem.Text = "Update Dat Files";
        this.updateDatFilesToolStripMenuItem.Click += new EventHandler(this.UpdateDatFilesToolStripMenuItem_Click);
        // 
        // überToolStripMenuItem
        // 
        this.überToolStripMenuItem.Name = "überToolStripMenuItem";
        this.überToolStripMenuItem.Size = new Size(159, 22);
        this.überToolStripMenuItem.Text = "About";
        this.überToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
        // 
        // splitContainer1
        // 
        this.splitContainer1.BorderStyle = BorderStyle.Fixed3D;
        this.splitContainer1.Dock = DockStyle.Fill;
        this.splitContainer1.FixedPanel = FixedPanel.Panel2;
        this.splitContainer1.Location = new Point(0, 24);
        this.splitContainer1.Name = "splitContainer1";
        // 
        // splitContainer1.Panel1
        // 
        this.splitContainer1.Panel1.Controls.Add(this.clientPanel);
        // 
        // splitContainer1.Panel2
        // 
        this.splitContainer1.Panel2.Controls.Add(this.richTextBox1);
        this.splitContainer1.Panel2MinSize = 0;
        this.splitContainer1.Size = new Size(600, 354);
        this.splitContainer1.SplitterDistance = 300;
        this.splitContainer1.TabIndex = 0;
        this.splitContainer1.SplitterMoved += new SplitterEventHandler(this.splitContainer1_SplitterMoved);
        this.splitContainer1.Layout += new LayoutEventHandler(this.splitContainer1_Layout);
        // 
        // clientPanel
        // 
        this.clientPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.clientPanel.Dock = DockStyle.Fill;
        this.clientPanel.Location = new Point(0, 0);
        this.clientPanel.Name = "clientPanel";
        this.clientPanel.Padding = new Padding(10);
        this.clientPanel.Size = new Size(296, 350);
        this.clientPanel.TabIndex = 2;
        // 
        // richTextBox1
        // 
        this.richTextBox1.Dock = DockStyle.Fill;
        this.richTextBox1.Location = new Point(0, 0);
        this.richTextBox1.Name = "richTextBox1";
        this.richTextBox1.ReadOnly = true;
        this.richTextBox1.Size = new Size(292, 350);
        this.richTextBox1.TabIndex = 0;
        this.richTextBox1.Text = "";
        // 
        // statusStrip1
        // 
        this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripModul,
            this.toolStripStatusLabel2});
        this.statusStrip1.Location = new Point(0, 378);
        this.statusStrip1.Name = "statusStrip1";
        this.statusStrip1.Size = new Size(600, 22);
        this.statusStrip1.TabIndex = 1;
        this.statusStrip1.Text = "statusStrip1";
        // 
        // toolStripStatusLabel1
        // 
        this.toolStripStatusLabel1.AutoSize = false;
        this.toolStripStatusLabel1.BorderSides = ToolStripStatusLabelBorderSides.Right;
        this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
        this.toolStripStatusLabel1.Size = new Size(100, 17);
        this.toolStripStatusLabel1.Text = "Disconnected";
        this.toolStripStatusLabel1.Click += new EventHandler(this.toolStripStatusLabel1_Click);
        // 
        // toolStripModul
        // 
        this.toolStripModul.BorderSides = ToolStripStatusLabelBorderSides.Right;
        this.toolStripModul.Name = "toolStripModul";
        this.toolStripModul.Size = new Size(4, 17);
        // 
        // toolStripStatusLabel2
        // 
        this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
        this.toolStripStatusLabel2.Size = new Size(0, 17);
        this.toolStripStatusLabel2.Click += new EventHandler(this.toolStripStatusLabel2_Click);
        // 
        // timer1
        // 
        this.timer1.Tick += new EventHandler(this.timer1_Tick);
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(600, 400);
        this.Controls.Add(this.splitContainer1);
        this.Controls.Add(this.statusStrip1);
        this.Controls.Add(this.menuStrip1);
        this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
        this.Location = new Point(300, 200);
        this.Name = "MainForm";
        this.StartPosition = FormStartPosition.Manual;
        this.Text = "ElroRel";
        this.FormClosing += new FormClosingEventHandler(this.CloseApplication);
        this.Layout += new LayoutEventHandler(this.OnLayout);
        this.menuStrip1.ResumeLayout(false);
        this.menuStrip1.PerformLayout();
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        ((ISupportInitialize)(this.splitContainer1)).EndInit();
        this.splitContainer1.ResumeLayout(false);
        this.statusStrip1.ResumeLayout(false);
        this.statusStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion


    /// <summary>
    /// Parameter file reader
    /// </summary>
    private class ParamFileReader : IniReader
    {
        /// <summary>
        /// Applies a saved backup file to the connected module. Each section must name a tab page,
        /// and each tag names a parameter whose value goes to MelvatecModInt.SendParamValue.
        /// </summary>
        private TabControl tabControl;
        /// <summary>
        /// Captured when the reader is built, which the load handlers do after reading module data.
        /// </summary>
        private Config config = Data.GetConfig();

        /// <summary>
        /// Name of the last section started.
        /// </summary>
        private string tabName;

        /// <summary>
        /// Keeps the tab control for StartSection, then lets the base reader parse the file with or
        /// without calibration values.
        /// </summary>
        public virtual void ReadFile(TabControl tabControl, String filename, bool withCalib)
        {
            this.tabControl = tabControl;

            if (withCalib == true)
            {
                base.ReadFile(filename);
            }
            else
            {
                base.ReadFileWOCalib(filename);
            }
        }

        /// <summary>
        /// A section matches a page name as written or with "Tk:" in front, so "[GAIN]" matches a
        /// page named "GAIN" or "Tk:GAIN"; with neither, the read ends with an exception.
        /// </summary>
        public override void StartSection(String section)
        {
            tabName = section;

            bool found = false;

            for (int tabIndex = 0; tabIndex < tabControl.TabCount; tabIndex++)
            {
                TabPage tabPage = tabControl.TabPages[tabIndex];
                if (section == tabPage.Name)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                section = "Tk:" + section;
                for (int tabIndex = 0; tabIndex < tabControl.TabCount; tabIndex++)
                {
                    TabPage tabPage = tabControl.TabPages[tabIndex];
                    if (section == tabPage.Name)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // error, sektion nicht gefunden!
                    throw new Exception(Txt.GetText("Tk:ElroRel:ERR_LOAD"));
                }
            }
        }

        /// <summary>
        /// Read back by CheckError: "Error_Load" marks an unknown parameter, while a range failure
        /// leaves the parameter's display token.
        /// </summary>
        private string ErrorMsg = "";

        /// <summary>
        /// Empty values are skipped. The tag must read "GROUP:NAME"; the group is taken from the
        /// tag, not from the current section, and a tag without ":" has no second word and throws.
        /// </summary>
        public override void AddTag(String tagName, String tagValue)
        {
            if (tagValue.Length > 0)
            {
                String[] words = tagName.Split(new Char[] { ':' });

				int groupIndex = -1;
				ErrorMsg = "";	// error message initialisation! because of multicalling of load from main calib and calib file, if datfile doesnt fit to selected module!

                tagName = words[1];
                //based off the string we find the param with the same name in the config
                //convert it to a param
                for (int i = 0; i < config.ParamGroups.Count; i++)
                {
                    // groupIndex stays -1 when no group Ident matches, and FindParamName is called
                    // with that.
                    if (config.ParamGroups[i].Ident.Equals(words[0]))
                    {
                        groupIndex = i;
                        break;
                    }
                }

                Param param = config.FindParamName(tagName, groupIndex);
                if(param == null)
                {
					//probably the param name is not evailable in the selected module. Probalby the datfile does not belong to selected module.
					ErrorMsg = "Error_Load";
					// Ends the read at this line, as an unknown section does.
					throw new Exception(Txt.GetText("Tk:ElroRel:MISSING_INSTANCE") + " " + tagName);
				}

                // Range parameters are checked against Min and Max before sending; a value outside
                // is not sent and its display token goes into ErrorMsg.
                if (typeof(RangeParam).Equals(param.GetType()))
                {
                    if (((RangeParam)param).Format == DisplayFormat.FORMAT_HEX && tagValue.StartsWith("0x"))
                    {
                        // The digits after "0x" are read as hexadecimal. "0x1F" gives 31, which is
                        // range-checked and then sent as the decimal string "31".
                        int value = Convert.ToInt32(tagValue.Substring(2, tagValue.Length - 2), 16);
                        if (value >= ((RangeParam)param).Min && value <= ((RangeParam)param).Max)
                        {
                            MelvatecModInt.GetInstance().SendParamValue(param, value.ToString());
                        }
                        else
                        {
                              ErrorMsg = Txt.GetToken(param.DisplayName);
                        }
                        return;
                    }
                    else
                    {
                        // String-typed range parameters are sent as written, without any check.
                        if (param.Type == ParamType.KD_STRING)
                        {
                            MelvatecModInt.GetInstance().SendParamValue(param, tagValue);
                            return;
                        }
                        else
                        {
                            // A decimal value is range-checked and sent as the original text; text
                            // that is not a number makes Convert.ToInt32 throw.
                            int value = Convert.ToInt32(tagValue);
                            if (value >= ((RangeParam)param).Min && value <= ((RangeParam)param).Max)
                            {
                                MelvatecModInt.GetInstance().SendParamValue(param, tagValue);
                            }
                            else
                            {
                                ErrorMsg = Txt.GetToken(param.DisplayName);
                            }
                            return;
                        }
                    }
                }

                // Parameters of any other kind are sent unchanged, without a range check.
                MelvatecModInt.GetInstance().SendParamValue(param, tagValue);
            }
        }

		/// <summary>
		/// Returns the error text of the last tag that set one.
		/// </summary>
		public override String CheckError()
		{
			return(this.ErrorMsg);
		}

		/// <summary>
		/// Module-interface tags in a loaded file are ignored.
		/// </summary>
		public override void AddKlaModIntTag(String tagName, String tagValue, String group)
		{

		}
	}
}
}
