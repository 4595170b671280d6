/*
 * Builds the in-memory description of a device's parameters and commands. Each Param subclass can
 * be built from an optional base instance of the same kind. Arguments that are "set" override the
 * base: non-null strings, non-negative numbers, or enums other than UNDEF. Everything else is
 * inherited. Every Param constructor also takes its address from a static counter shared by all
 * Param objects and advances it by the parameter's byte length, so addresses follow construction
 * order. Config collects the built objects in lists and offers linear lookups over them.
 */
using System.Collections.Generic;

namespace ElroRel
{
    /// <summary>
    /// Numeric parameter with a display format and an allowed min..max range. With a base range,
    /// int.MinValue for min and int.MaxValue for max mean "not given" and take the base's limit, so
    /// an explicit int.MinValue can never replace a base's minimum.
    /// </summary>
    internal class RangeParam : Param
    {
        /// <summary>
        /// Stays default(DisplayFormat) when there is no base and the format argument is UNDEF.
        /// </summary>
        private DisplayFormat format;
        private int min;
        private int max;	

        public DisplayFormat Format { get { return format; }}
		public int Min { get { return min; }}
		public int Max { get { return max; }}

        public RangeParam(RangeParam baseRange, string name, string displayName, ParamType type, int paramGroup, UserLevel userLevel, 
            string help, DisplayFormat format, int min, int max, 
            int column, int row, string displayParam, string size, string refAGroup, string refAParam, string refBGroup, string refBParam,
            string refCGroup, string refCParam, string refCMask, string refCResultMatch, string refCResultNoMatch, int subGroupParam)
            : base(baseRange, name, displayName, type, paramGroup, userLevel, help, column, row, displayParam, size, refAGroup, refAParam, refBGroup, refBParam,
                 refCGroup, refCParam, refCMask, refCResultMatch, refCResultNoMatch, subGroupParam) 
        {

            
            // Example: base 0..100 with min int.MinValue and max 50 gives 0..50. Without a base
            // both arguments are stored as they are.
            if (baseRange != null  && min == int.MinValue)
            {
                this.min = baseRange.min;
            }
            else
            {
                this.min = min;
            }
            // The base's format is copied first and then replaced by any format other than UNDEF,
            // so this order is what lets the argument win.
            if (baseRange != null)
            {
                this.format = baseRange.format;
            }
            if (format != DisplayFormat.UNDEF)
            {
                this.format = format;
            }
            if (baseRange != null &&  max == int.MaxValue)
            {
                this.max = baseRange.max; 
            }
            else 
            {
                this.max = max;
            }
           
            // Same precedence as in Param's constructor: a non-null displayParam argument, applied
            // further down, wins over the base's value.
            if (baseRange != null  && baseRange.DisplayParam != null)
            {
                this.DisplayParam = baseRange.DisplayParam;
            }
            if (baseRange != null && type == ParamType.KD_UNDEF)
            {
                type = baseRange.Type;
            }
            // A non-null size wins. Otherwise a base's size is kept, and without a base Size keeps
            // the value Param's constructor stored.
            if (size != null)
            {
                this.Size = size;
            }
            if (baseRange != null && size == null)
            {
                this.Size = baseRange.Size;
            }
            if (displayParam != null)
            {
                this.DisplayParam = displayParam;
            }
            // SubGroupParam is taken from the argument whether or not a base exists.
            this.SubGroupParam = subGroupParam; 
            // Param's constructor has already stored these four arguments as given. If any one is
            // null, the fields keep those values, partial set included.
            if (refAGroup != null && refAParam != null && refBGroup != null && refBParam != null)
            {
                this.RefAGroup = refAGroup;
                this.RefAParam = refAParam;
                this.RefBGroup = refBGroup;
                this.RefBParam = refBParam;
            }
            // The C reference is applied only as a full set of five. Otherwise the values Param's
            // constructor stored from the arguments stay.
            if (refCGroup != null && refCParam != null && refCResultMatch != null && refCResultNoMatch != null && refCMask != null)
            {
                this.RefCGroup = refCGroup;
                this.RefCParam = refCParam;
                this.RefCResultMatch = refCResultMatch;
                this.RefCResultNoMatch = refCResultNoMatch;
                this.RefCMask = refCMask;
            }
        }
    }

    /// <summary>
    /// Parameter restricted to a list of integer values. Param receives a null size and null
    /// references, so with a base only the base's size is inherited and all references end up null.
    /// </summary>
    internal class EnumParam : Param
    {
        private int[] values;

        public int[] Values { get { return values; }}


        public EnumParam(EnumParam baseEnum, string name, string displayName, ParamType type, int paramGroup, UserLevel userLevel, 
            string help, int[] values, 
            int column, int row, string displayParam)
            : base(baseEnum, name, displayName, type, paramGroup, userLevel, help, column, row, displayParam, null, 
            null, null, null, null, null, null, null, null, null, 0) 
        {
            if (baseEnum != null)
            {
                // A new array of base length plus new length is filled with the base's values
                // followed by the new ones. Example: base {0,1} plus {5} gives {0,1,5}. A null
                // values argument adds no slots.
                this.values = new int[(values != null ? values.Length : 0) + baseEnum.values.Length];
                int counter = 0;
                for(int i = 0; i < baseEnum.values.Length; i++)
                {
                    this.values[counter++] = baseEnum.values[i];
                }
                if (values != null)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        this.values[counter++] = values[i];
                    }
                }
            }
            else
            {
                // Without a base the caller's array reference is stored, so later writes to that
                // array show through Values.
                this.values = values;
            }
        }
    }

    /// <summary>
    /// One choice of a SelectParam: the text shown, the integer value it stands for, and a column
    /// number.
    /// </summary>
    internal class Selection
    {
        public string text;
        public int value;
        public int column;
        public Selection(string text, int value, int column)
        {
            this.text = text;
            this.value = value;
            this.column = column;
        }
    }

    /// <summary>
    /// Parameter picked from a list of Selection entries that is filled after construction through
    /// AddSelection. With a base, the list is copied into a new List, so adding here leaves the
    /// base's list unchanged, while the Selection objects themselves are shared.
    /// </summary>
    internal class SelectParam : Param
    {
        public enum SelectType { SINGLE_RADIO, SINGLE_COMBO, MULTI };
        
        private List<Selection> selections;
        private SelectType selectionType;

        public List<Selection> Selections { get { return selections; }}
        public SelectType SelectionType {
            get{ return selectionType; }
            set { selectionType = value; }
        }

        public SelectParam(SelectParam baseSelect, string name, string displayName, ParamType type, int paramGroup, UserLevel userLevel, string help, int column, int row, string displayParam,
             string refAGroup, string refAParam, string refBGroup, string refBParam, string refCGroup, string refCParam, string refCMask, string refCResultMatch, string refCResultNoMatch, int subGroupParam)
            : base(baseSelect, name, displayName, type, paramGroup, userLevel, help, column, row, displayParam, null, refAGroup, refAParam, refBGroup, refBParam,
                 refCGroup, refCParam, refCMask, refCResultMatch, refCResultNoMatch, subGroupParam)
        {
            if (baseSelect != null)
            {
                this.selections = new List<Selection>(baseSelect.selections);
                this.SelectionType = baseSelect.SelectionType;
                this.DisplayParam = baseSelect.DisplayParam;
                this.SubGroupParam = baseSelect.SubGroupParam;
            }
            else
            {
                // Without a base the list starts empty, ready for AddSelection.
                this.selections = new List<Selection>();
            }
            
            
            // A non-null displayParam argument replaces the one copied from the base.
            if (displayParam != null)
            {
                this.DisplayParam = displayParam;
            }
            // The argument always decides SubGroupParam, replacing any value just copied from the
            // base.
            this.SubGroupParam = subGroupParam;
            // As in RangeParam, the references are reassigned only as complete sets. Otherwise the
            // values stored by Param's constructor stay.
            if (refAGroup != null && refAParam != null && refBGroup != null && refBParam != null)
            {
                this.RefAGroup = refAGroup;
                this.RefAParam = refAParam;
                this.RefBGroup = refBGroup;
                this.RefBParam = refBParam;
            }
            if (refCGroup != null && refCParam != null && refCResultMatch != null && refCResultNoMatch != null && refCMask != null)
            {
                this.RefCGroup = refCGroup;
                this.RefCParam = refCParam;
                this.RefCResultMatch = refCResultMatch;
                this.RefCResultNoMatch = refCResultNoMatch;
                this.RefCMask = refCMask;
            }
        }
        
        /// <summary>
        /// Appends in call order. Duplicate texts or values are not checked.
        /// </summary>
        public void AddSelection(string text, int value, int column)
        {
            selections.Add(new Selection(text, value, column));
        }
     
    }

    /// <summary>
    /// Shared data of every parameter: name, display and help texts, type, group, user level,
    /// layout position, size, A/B/C references to other parameters, and a byte address. The
    /// ResultRef values are never set by the constructor and only change through their setters.
    /// </summary>
    public class Param
    {
        private string name;
        private string displayParam;
        private string refAGroup;
        private string refAParam;
        private string refBGroup;
        private string refBParam;
        private string refCGroup;
        private string refCParam;
        private string refCMask;
        private string refCResultMatch;
        private string refCResultNoMatch;
        private string resultRefAParam;
        private string resultRefBParam;
        private string resultRefCParam;
        private string size;
        private int subGroupParam;
        private string displayName;
        /// <summary>
        /// Address the next constructed Param will receive, shared by every instance and every
        /// Config. It is a short, so in the default unchecked context the total wraps once the
        /// lengths add up past 32767.
        /// </summary>
        private static short lastAddress = 0;


        private short address;
        private UserLevel userLevel;
        private ParamType type; 
        private int group;
        private string help;

        public string Size
        {
            get { return this.size; }
            set { this.size = value;  }
        }
        /// <summary>
        /// Col and Row are -1 unless a constructor set a non-negative value or inherited one.
        /// </summary>
        public int Col { get { return this.col; } }
        public int Row { get { return this.row; } }

        /// <summary>
        /// With no display name the plain Name is returned. The literal "Tk:Name" is expanded with
        /// the real name, e.g. Name "Speed" gives "Tk:Speed". Any other display name is returned
        /// unchanged.
        /// </summary>
        public string DisplayName { get{ if (displayName != null) { if (displayName != "Tk:Name") return displayName; else return "Tk:" + name; } else return this.name; }  set { this.displayName = value; } }
        public string DisplayParam
        {
            get { return this.displayParam; }
            set { this.displayParam = value; }
        }
        public string RefAGroup
        {
            get { return this.refAGroup; }
            set { this.refAGroup = value; }
        }
        public string RefAParam
        {
            get { return this.refAParam; }
            set { this.refAParam = value; }
        }
        public string RefBGroup
        {
            get { return this.refBGroup; }
            set { this.refBGroup = value; }
        }
        public string RefBParam
        {
            get { return this.refBParam; }
            set { this.refBParam = value; }
        }
        public string RefCGroup
        {
            get { return this.refCGroup; }
            set { this.refCGroup = value; }
        }
        public string RefCParam
        {
            get { return this.refCParam; }
            set { this.refCParam = value; }
        }
        public string RefCMask
        {
            get { return this.refCMask; }
            set { this.refCMask = value; }
        }
        public string RefCResultMatch
        {
            get { return this.refCResultMatch; }
            set { this.refCResultMatch = value; }
        }
        public string RefCResultNoMatch
        {
            get { return this.refCResultNoMatch; }
            set { this.refCResultNoMatch = value; }
        }
        public int SubGroupParam
        {
            get { return this.subGroupParam; }
            set { this.subGroupParam = value; }
        }
        public short Address
        {
            get { return address; }
            set { address = value; }
        }
        public string ResultRefA
        {
            get { return resultRefAParam; }
            set { resultRefAParam = value; }
        }
        public string ResultRefB
        {
            get { return resultRefBParam; }
            set { resultRefBParam = value; }
        }
        public string ResultRefC
        {
            get { return resultRefCParam; }
            set { resultRefCParam = value; }
        }
        public UserLevel UserLevel
        {
            get { return userLevel; }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public ParamType Type
        {
            get { return this.type; }
        }
        public int Group
        {
            get { return this.group; }
            set { this.group = value; }
        }
        public string Help
        {
            get { return this.help; }
            set { this.help = value; }
        }
      

        /// <summary>
        /// -1 marks "no position". With a base, the constructor treats any negative col or row as
        /// "inherit".
        /// </summary>
        private int col = -1;
        private int row = -1;
        
        

    
       

        /// <summary>
        /// With a base, all inheritable fields are copied first, then each argument that is set
        /// replaces its copy. The A/B/C references and the subgroup are never inherited; they are
        /// always the arguments. Without a base, every argument is stored unchanged.
        /// </summary>
        public Param(Param baseParam, string name, string displayName, ParamType type, int paramGroup, 
            UserLevel userLevel, string help, int col, int row, string displayParam, string size,
             string refAGroup, string refAParam, string refBGroup, string refBParam, string refCGroup, string refCParam, string refCMask, string refCResultMatch, string refCResultNoMatch, int subGroupParam)
        {
            if (baseParam != null)
            {
                this.group = baseParam.Group;
                this.name = baseParam.Name;
                this.displayName = baseParam.displayName;
                this.type = baseParam.Type;
                this.help = baseParam.Help;
                this.userLevel = baseParam.UserLevel;
                this.col = baseParam.col;
                this.row = baseParam.row;
                this.displayParam = baseParam.displayParam;
                this.size = baseParam.size;
                this.refAGroup = refAGroup;
                this.refAParam = refAParam;
                this.refBGroup = refBGroup;
                this.refBParam = refBParam;
                this.refCGroup = refCGroup;
                this.refCParam = refCParam;
                this.refCMask = refCMask;
                this.refCResultMatch = refCResultMatch;
                this.refCResultNoMatch = refCResultNoMatch;
                this.subGroupParam = subGroupParam;
                // Example: base in group 3 with paramGroup -1 stays in group 3, while paramGroup 5
                // moves it to 5.
                if (paramGroup >= 0)
                {
                    this.group = paramGroup;
                }
                if (name != null)
                {
                    this.name = name;
                }
                if (displayName != null)
                {
                    this.displayName = displayName;
                }
                if (type != ParamType.KD_UNDEF)
                {
                    this.type = type;
                } 
                if (help != null)
                {
                    this.help = help;
                }
                if (userLevel != UserLevel.UNDEF)
                {
                    this.userLevel = userLevel;
                }
                if (col >= 0)
                {
                    this.col = col;
                }
                if (row >= 0)
                {
                    this.row = row;
                }
                if (displayParam != null)
                {
                    this.displayParam = displayParam;
                }
                if (size != null)
                {
                    this.size = size;
                }
            }
            else
            {
                this.group = paramGroup;
                this.name = name;
                this.displayName = displayName;
                this.type = type;
                this.help = help;
                this.userLevel = userLevel;
                this.col = col;
                this.row = row;
                this.displayParam = displayParam;
                this.size = size;
                this.refAGroup = refAGroup;
                this.refAParam = refAParam;
                this.refBGroup = refBGroup;
                this.refBParam = refBParam;
                this.refCGroup = refCGroup;
                this.refCParam = refCParam;
                this.refCMask = refCMask;
                this.refCResultMatch = refCResultMatch;
                this.refCResultNoMatch = refCResultNoMatch;
                this.subGroupParam = subGroupParam;
            }
            // This runs after both branches, so no Param keeps an UNDEF user level or a negative
            // group. For example, a new parameter with paramGroup -1 lands in group 0.
            if (this.userLevel == UserLevel.UNDEF)
            {
                this.userLevel = UserLevel.DEFAULT;
            }
            if (this.group < 0)
            {
                this.group = 0;
            }
            
            // The address is read before the counter advances, so the first parameter after
            // ResetAddress sits at 0. Example: KD_UCHAR, KD_INT, KD_LONG get 0, 1 and 3, leaving
            // the counter at 7. This runs before any derived constructor body, so later changes
            // there do not move the address.
            this.address = lastAddress;
            lastAddress += this.GetParamLength();
        }

        /// <summary>
        /// Strings take their byte count from the Size text, parsed by Convert.ToDecimal and
        /// truncated to short, e.g. "16" gives 16. Text that is not a number makes Convert throw a
        /// FormatException, which leaves the constructor. Other types use the fixed table.
        /// </summary>
        public short GetParamLength()
        {
            if (type == ParamType.KD_STRING)
            {
                return (short)System.Convert.ToDecimal(size);
            }
            return (short)GetParamLength(type);
        }
        
        /// <summary>
        /// Widths: 1 byte for char types, 2 for int types, 4 for long types and float. Any other
        /// type, KD_STRING and KD_UNDEF included, shows an error and returns 0, so such a parameter
        /// gets an address but does not move the counter.
        /// </summary>
        public static int GetParamLength(ParamType paramType)
        {
            switch (paramType)
            {
                case ParamType.KD_CHAR: 
                case ParamType.KD_UCHAR :
                    return 1;
                case ParamType.KD_INT: 
                case ParamType.KD_UINT:
                    return 2;
                case ParamType.KD_LONG:
                case ParamType.KD_ULONG :
                    return 4;
                case ParamType.KD_FLOAT :
                    return 4;
                default :
                    ErrorHandler.ShowSystemError("Unknown parameter type " + paramType.ToString());
                    return 0;
            }
        }

        /// <summary>
        /// Call before building a new set of parameters. Otherwise their addresses continue from
        /// where the previous set ended.
        /// </summary>
        public static void ResetAddress()
        {
            lastAddress = 0;
        }
    }

    /// <summary>
    /// Record of one command (name, numeric value, user level, help and protect text), fixed at
    /// construction and read-only afterwards.
    /// </summary>
    internal class Command
    {
        private string name;
        private string protect;
        private ushort value;
        private UserLevel userLevel;
        private string help;

        public string Name { get { return name; } }
        public string Protect { get { return protect; } }
        public ushort Value { get { return value; } }
        public UserLevel UserLevel { get { return userLevel; } }
        public string Help { get { return help; } }

        public Command(string name, ushort value, UserLevel userLevel, string help, string protect)
        {
            this.name = name;
            this.value = value;
            this.userLevel = userLevel;
            this.help = help;
            this.protect = protect;
        }
    }

    /// <summary>
    /// Keeps the items in the order the Add methods were called. Nothing checks for duplicates, so
    /// each Find method returns the first match or null.
    /// </summary>
    internal class Config
    {
        private List<Command> commands;
        private List<ParamGroup> paramGroups;
        private List<Param> parameters;
        private List<MelvatecModIntParam> klaModIntParameters;

        internal List<Command> Commands { get { return commands; } }
        internal List<ParamGroup> ParamGroups { get { return paramGroups; } }
        internal List<Param> Parameters { get { return parameters; } }
        internal List<MelvatecModIntParam> KlaModIntParameters { get { return klaModIntParameters; } }
        internal int MeasTab { get { return measTab; } }

        /// <summary>
        /// measTab stays -1 until SetMeasTab is called. canSpace starts at 16 until SetCanSpace
        /// replaces it.
        /// </summary>
        private int measTab = -1;
        private ushort canSpace = 16;


        public Config()
        {
            commands = new List<Command>();
            paramGroups = new List<ParamGroup>();
            parameters = new List<Param>();
            klaModIntParameters = new List<MelvatecModIntParam>();
        }

        public void AddParamGroup(ParamGroup group)
        {
            this.paramGroups.Add(group);
        }
        public void AddCommand(Command command)
        {
            this.commands.Add(command);
        }
        public void AddParam(Param param)
        {
            this.parameters.Add(param);
        }
        public void AddKlaModIntParam(MelvatecModIntParam param)
        {
            this.klaModIntParameters.Add(param);
        }
        public void SetCanSpace(ushort canSpace)
        {
            this.canSpace = canSpace;
        }
        public void SetMeasTab(int value)
        {
            this.measTab = value;
        }

        /// <summary>
        /// Linear search in insertion order, where a group of -1 matches any group. Names compare
        /// with string.Equals, so case matters.
        /// </summary>
        public Param FindParamName(string name, int group)
        {
            foreach (Param p in parameters)
            {
                if (group == -1)
                {
                    if (p.Name.Equals(name))
                        return p;
                }
                else
                {
                    if (p.Name.Equals(name) && p.Group == group)
                        return p;
                }
                
            }
            return null;
        }

        /// <summary>
        /// Same search over the second list, keyed by ParamKey, with a null group matching any
        /// ParamGroup.
        /// </summary>
        public MelvatecModIntParam FindKlaModIntParamName(string name, string group)
        {
            foreach (MelvatecModIntParam p in klaModIntParameters)
            {
                if (group == null)
                {
                    if (p.ParamKey.Equals(name))
                        return p;
                }
                else
                {
                    if (p.ParamKey.Equals(name) && p.ParamGroup.Equals(group))
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares against the computed DisplayName, so an entry whose display name is "Tk:Name"
        /// is found under "Tk:" plus its Name, and one without a display name under its Name.
        /// </summary>
        public Param FindParamDisplayName(string name)
        {
            foreach (Param p in parameters)
            {
                if (p.DisplayName.Equals(name))
                    return p;
            }
            return null;
        }
    }
}
