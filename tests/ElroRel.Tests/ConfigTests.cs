using System.IO;
using System.Linq;
using Ini;
using Xunit;

namespace ElroRel.Tests
{
    public class ConfigTests
    {
        public ConfigTests()
        {
            TestEnvironment.Start();
        }

        private static Config ReadController()
        {
            ConfigIniReader reader = new ConfigIniReader();
            reader.ReadFile("Common.dat", null, Data.GetBaseConfig());
            Config config = new Config();
            reader.ReadFile("Controller\\0x00A10001.dat", Data.GetBaseConfig(), config);
            return config;
        }

        [Fact]
        public void ReaderBuildsGroupsCommandsAndParametersWithTheirAddresses()
        {
            Config config = ReadController();

            Assert.Equal(new[] { "GENERAL", "SETTINGS", "IO", "CLOCK", "KALIB" }, config.ParamGroups.Select(g => g.Ident));
            Assert.Equal("NO", config.ParamGroups[3].Save);
            Assert.Equal("ViewOnly", config.ParamGroups[3].Display);
            Assert.Equal("HelpGeneral", config.ParamGroups[0].Help);
            Assert.Equal(UserLevel.OPERATOR, config.ParamGroups[4].UserLevel);
            Assert.Equal(new[] { "Tk:INPUTS", "Tk:OUTPUTS" }, config.ParamGroups[2].SubGroups);
            Assert.Equal(1, config.MeasTab);
            Assert.Equal(new ushort[] { 1, 2, 51974, 64, 45063, 3 }, config.Commands.Select(c => c.Value));
            Assert.Equal("Tk:PROTECT_STORE", config.Commands[1].Protect);

            // Addresses follow the byte widths: UINT 2, INT 2, CHAR 1, UCHAR 1, ULONG 4 ...
            Assert.Equal(new short[] { 0, 2, 4, 5, 6, 10 }, config.Parameters.Take(6).Select(p => p.Address));
            RangeParam offset = (RangeParam)config.FindParamName("OFFSET", 0);
            Assert.Equal(-500, offset.Min);
            Assert.Equal(DisplayFormat.FORMAT_HEX, ((RangeParam)config.FindParamName("ADDRESS", 0)).Format);
            Assert.Equal(16, config.FindParamName("DEVICE_NAME", 0).GetParamLength());
            // COLUMN=2 and ROW=+1 count from the previous parameter's place.
            Assert.Equal(1, config.FindParamName("DEVICE_NAME", 0).Col);
            Assert.Equal(1, config.FindParamName("DEVICE_NAME", 0).Row);
        }

        [Fact]
        public void ReaderBuildsListsChoicesMasksTemplatesAndReferences()
        {
            Config config = ReadController();

            Assert.Equal(new[] { 0, 1, 2, 5 }, ((EnumParam)config.FindParamName("MODE", 1)).Values);
            RangeParam level = (RangeParam)config.FindParamName("LEVEL", 0);
            Assert.Equal(ParamType.KD_UCHAR, level.Type);
            Assert.Equal(100, level.Max);
            SelectParam enable = (SelectParam)config.FindParamName("ENABLE", 1);
            Assert.Equal(SelectParam.SelectType.SINGLE_RADIO, enable.SelectionType);
            Assert.Equal(new[] { "Tk:OFF", "Tk:ON" }, enable.Selections.Select(s => s.text));
            Assert.Equal(SelectParam.SelectType.SINGLE_COMBO, ((SelectParam)config.FindParamName("FILTER", 1)).SelectionType);
            SelectParam alarms = (SelectParam)config.FindParamName("ALARMS", 1);
            Assert.Equal(SelectParam.SelectType.MULTI, alarms.SelectionType);
            Assert.Equal(new[] { 1, 2, 4, 8 }, alarms.Selections.Select(s => s.value));
            Assert.Equal(new[] { 1, 1, 2, 2 }, alarms.Selections.Select(s => s.column));
            Assert.Equal("LEVEL", config.FindParamName("GAIN_SELECT", 1).RefAParam);
            Assert.Equal("ViewOnly", config.FindParamName("LIMIT", 1).RefCResultNoMatch);
            Assert.Equal(2, config.FindParamName("OUTPUT1", 2).SubGroupParam);

            // A parameter's own DISPLAY and SIZE win over its template's; the size moves the next address.
            File.WriteAllLines("Config/Devices/Templates.dat", new[] { "[LABEL]", "TYPE=STRING", "SIZE=8", "[MODES]", "TYPE=UCHAR", "VALUES=0,1" });
            File.WriteAllLines("Config/Devices/Module.dat", new[] { "[TITLE]", "GROUP=1", "COMMON=LABEL", "SIZE=16",
                "[STATE]", "GROUP=1", "COMMON=MODES", "DISPLAY=ViewOnly", "[NEXT]", "GROUP=1", "TYPE=UCHAR" });
            Config templates = new Config();
            new ConfigIniReader().ReadFile("Templates.dat", null, templates);
            Config module = new Config();
            new ConfigIniReader().ReadFile("Module.dat", templates, module);
            Assert.Equal(new short[] { 0, 16, 17 }, module.Parameters.Select(p => p.Address));
            Assert.Equal("ViewOnly", module.FindParamName("STATE", 0).DisplayParam);
        }

        [Fact]
        public void ReaderTakesTheInterfaceSettingsByGroup()
        {
            new ConfigIniReader().ReadKlaModIntFile("KlaModInt.dat", null, Data.GetKlaModIntConfig());

            Config config = Data.GetKlaModIntConfig();
            Assert.Equal("PeakCan", config.FindKlaModIntParamName("CAN", null).ParamValue);
            Assert.Equal("12345", config.FindKlaModIntParamName("SERIALNUMBER", "Vector").ParamValue);
            Assert.Equal("", config.FindKlaModIntParamName("TCP_1", "TCP").ParamValue);
        }

        [Fact]
        public void TextsComeFromTheLanguageFileWithTheirFallbacks()
        {
            Assert.Equal("GER", Txt.GetCurrentLanguage());
            Assert.Equal("Datei", Txt.GetText("Tk:ElroRel:MENU_FILE"));
            Assert.Equal("Abbrechen", Txt.GetText("Tk:ElroRel:BUTTON_CANCEL"));
            Assert.Equal("Warnung", Txt.GetToken("Tk:TITLE_WARN"));
            Assert.Equal("Drehzahl", Txt.GetToken("Tk:SPEED"));
            Assert.Equal("Tk:ElroRel:NO_SUCH_KEY", Txt.GetText("Tk:ElroRel:NO_SUCH_KEY"));
            Assert.Equal("plain", Txt.GetText("plain"));
            Assert.Equal("Tk:NO_SECTION", Txt.GetText("Tk:NO_SECTION"));

            Txt.SetTxt("ENG");
            Assert.Equal("File", Txt.GetText("Tk:ElroRel:MENU_FILE"));
            TestEnvironment.NextStart();
            Txt.SetTxt("ENG");
            Assert.Equal("File", Txt.GetText("Tk:ElroRel:MENU_FILE"));
        }

        [Fact]
        public void SettingsAreWrittenIntoTheIniFileAndReadBack()
        {
            KlaSettings settings = KlaSettings.GetInstance();
            Assert.Equal(6, settings.SortColumn);
            Assert.Equal("DBC", settings.GetExportDBCType("DBCOption0"));

            settings.SortColumn = 3;
            settings.SortColumn = 4;
            settings.DBCFolder = "/tmp/export";
            new IniFile("./Config/ElroRel.ini").WriteValue("Other", "Key", "value");

            Assert.Equal(4, settings.SortColumn);
            Assert.Equal("/tmp/export", settings.DBCFolder);
            Assert.Equal("value", new IniFile("./Config/ElroRel.ini").ReadString("other", "KEY", "none"));
            string[] lines = File.ReadAllLines("Config/ElroRel.ini");
            Assert.Single(lines, "SortColumn=4");
            Assert.Contains("Mask_A2L_Opt_Measurements=0x00040000", lines);
            Assert.Equal("[Other]", lines[lines.Length - 2]);
        }
    }
}
