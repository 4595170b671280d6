using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace ElroRel
{
	/// <summary>
	/// Summary description for ConfigIniReader.
	/// </summary>
	internal class ConfigIniReader : IniReader
	{
		private const String configPath = "\\Config\\Devices\\";		
		private const String klaModIntPath = "\\Config\\Config\\";
		
		private const char COMMA = ',';

		private const string TYPESTR_CHAR = "CHAR";
		private const string	TYPESTR_INT = "INT";
		private const string	TYPESTR_LONG = "LONG";
		private const string	TYPESTR_UCHAR = "UCHAR";
		private const string	TYPESTR_UINT = "UINT";
		private const string	TYPESTR_ULONG = "ULONG";
		private const string TYPESTR_FLOAT = "FLOAT";
        private const string TYPESTR_STRING = "STRING";

        /// <summary>
        /// Reader states. A section named GLOBAL or COMMAND selects that mode, and any other
        /// section name starts a parameter whose name is the section name.
        /// </summary>
        enum State : int
		{
			IDLE = 0,
			GLOBAL,
			COMMAND,
			PARAM, 
		}

		/// <summary>
		/// Selects which Process method handles each tag and which item type SaveLastItem builds.
		/// </summary>
		State		state;				// state of read FIFO


		//	current item to read:
		string			name;			// name of current item
		string			displayParam;	// display
		string			displayName;	// display name
		UserLevel		userLevel;		// user level of current param
		ParamType		type;			// type of current param
		string			value;			// value of current command/param
		string			size;			// size for char params
		/// <summary>
		/// Group of the previous GROUP tag, kept across items. Relative COLUMN and ROW values
		/// restart only when the group changes.
		/// </summary>
		int				oldParamGroup = -1;	// compare actual param aith last
		int				paramGroup;		// group of current param
		int				column;		// column of param
		/// <summary>
		/// One past the last resolved column, so that COLUMN=+1 gives the next column. It survives
		/// ClearFields and is reset only when the group changes.
		/// </summary>
		int				prevColumn = -1;	// default colm for next param
		int				row;			// row of param		
		int				col;			// col inside column
		string			paramIdent;		// keyword for parameter identification
		List<String>	subGroups;		// sub groups for global group
		string			save;			// level on which group will be saved for Win
		string			display;		// global group display state
		string			help;			// help string
		/// <summary>
		/// One past the last resolved row, so that ROW=+1 gives the next row. It is reset with
		/// prevColumn when the group changes.
		/// </summary>
		int				prevRow = -1;	// default row for next param
        /// <summary>
        /// Last resolved COL value. Unlike prevRow and prevColumn it is 1-based, and ClearFields
        /// resets it for every item.
        /// </summary>
        int				prevCol = 1;	// default col for next param
        /// <summary>
        /// Set during tag parsing once VALUES, ATTRIB or a SELECT tag fixes the parameter kind. If
        /// it is still null at save time, SaveLastItem builds a default parameter.
        /// </summary>
        Param			param;			// reference to current param if specific param type
		/// <summary>
		/// Template parameter found by COMMON. Its runtime type decides which parameter class may
		/// be built.
		/// </summary>
		Param			baseParam;			// additional base values

        // params BLOCK and ATTRIB		
		string			attrib;			// current attrib name
		string			attribText;		// current attrib value		
		DisplayFormat	format;			// paramter display format
		
		Config			klaModIntConfig;	// config with KlaModInt params
		Config			config;			// config with params
		Config			baseConfig;			// config with base params

		// commands
		string			protect;


        // params SCHMITT
        string RefAGroup;
        string RefAParam;
        string RefBGroup;
        string RefBParam;
        string RefCGroup;
        string RefCParam;
        string RefCMask;
        string RefCResultMatch;
        string RefCResultNoMatch;
        int SubGroupParam;
        
		MelvatecModIntParam klaModIntParam;

        /** @brief Constructor
        *	@return void
        */
        public ConfigIniReader()
		{
			ClearFields();
		}

        /** @brief Clear current fields
         *	@return void
         */
        private void ClearFields()
		{
			name = null;
			paramIdent = null;
			display = null;
			displayParam = null;
			displayName = null;
			value = null;
			size = null;
			userLevel = UserLevel.UNDEF;
			type = ParamType.UNDEF;

			help = null;
			param = null;
			baseParam = null;
			paramGroup = -1;
			col = 1;
			// -1 means not set, so the parameter constructor or its base decides the position.
			column = -1;	// not defined
			row = -1;		// not defined		
			attrib = null;
			attribText = null;
			format = DisplayFormat.UNDEF;
			protect = null;
            RefAGroup = null;
            RefAParam = null;
            RefBGroup = null;
            RefBParam = null;
            RefCGroup = null;
            RefCParam = null;
            RefCMask = null;
            RefCResultMatch = null;
            RefCResultNoMatch = null;

            // A new list for each item, because the finished ParamGroup was given the previous
            // list.
            subGroups = new List<string>();
			save = null;
            SubGroupParam = 0;
			prevCol = 1;
        }

        /** @brief Process user level
         *	@param level (In): string to convert
         *	@return user level
         */
        private UserLevel GetUserLevel(string level)
		{
			level = level.ToUpper();		
			if (level.Equals("DEFAULT"))
			{
				return UserLevel.DEFAULT; 
			}		
			else if (level.Equals("OPERATOR"))
			{
				return UserLevel.OPERATOR; 
			}		
			else if (level.Equals("SYSTEM"))
			{
				return UserLevel.SYSTEM; 
			}
			else 
			{
				return UserLevel.DEFAULT; 
			}
		}

        /** @brief Process param type
         *	@param type (In): string to convert
         *	@return param type
         */
        private ParamType GetParamType(string type)
		{	
			type = type.ToUpper();	
			if (type.Equals(TYPESTR_CHAR))
			{
				return ParamType.KD_CHAR; 
			}
			else if (type.Equals(TYPESTR_INT)) 
			{
				return ParamType.KD_INT; 
			}			
			else if (type.Equals(TYPESTR_LONG)) 
			{
				return ParamType.KD_LONG; 
			}			
			else if (type.Equals(TYPESTR_UCHAR)) 
			{
				return ParamType.KD_UCHAR; 
			}
			else if (type.Equals(TYPESTR_UINT)) 
			{
				return ParamType.KD_UINT; 
			}
			else if (type.Equals(TYPESTR_ULONG)) 
			{
				return ParamType.KD_ULONG; 
			}
			else if (type.Equals(TYPESTR_FLOAT)) 
			{
				return ParamType.KD_FLOAT; 
			}
			else if (type.Equals(TYPESTR_STRING)) 
			{
				return ParamType.KD_STRING; 
			}
			else
			{	
				ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_PARAM_TYPE", filename, lineNr);
				return ParamType.UNDEF; 
			}
		}

        /** @brief Save the last item
        *	@return void
        */
        private void SaveLastItem()
		{
			if (name != null)
			{
				switch(state)
				{
					case State.GLOBAL:		
						ParamGroup group = new ParamGroup(name, paramIdent, userLevel, help, display, subGroups, save);
						config.AddParamGroup(group);
						break;
					case State.COMMAND:	
						// Commands need a non-negative value, and it is cast to ushort. A value
						// above 65535 wraps, so 65536 becomes 0.
						int i = Utils.ParseInt(value, 0, Int32.MaxValue, filename, lineNr);					
						Command command = new Command(name, (ushort)i, userLevel, help, protect);
						config.AddCommand(command);
						break;
					case State.PARAM:	

						// No VALUES, ATTRIB or SELECT tag created a parameter. It is built from
						// the COMMON template if there is one, otherwise as an unlimited range.
						if (param == null)
						{
							if (baseParam != null)
							{
								// The class comparison is exact, so a subclass of a template type
								// falls through to the invalid base type error.
								if (typeof(EnumParam).Equals(baseParam.GetType()))
								{
									param = new EnumParam((EnumParam)baseParam, name, displayName, type, paramGroup, userLevel,
										help, null, column, row, displayParam);
								}
                                //RangeParam found
                                else if (typeof(RangeParam).Equals(baseParam.GetType()))
                                {
                                    param = new RangeParam((RangeParam)baseParam, name, displayName, type, paramGroup, userLevel,
                                        help, format, Int32.MinValue, Int32.MaxValue, column, row, displayParam, size, RefAGroup,
                                        RefAParam, RefBGroup, RefBParam, RefCGroup, RefCParam, RefCMask, RefCResultMatch,
                                        RefCResultNoMatch, SubGroupParam);
                                }
                                else if (typeof(SelectParam).Equals(baseParam.GetType()))
								{
									param = new SelectParam((SelectParam)baseParam, name, displayName, type, paramGroup, userLevel, 
										help, column, row, displayParam, RefAGroup, RefAParam, RefBGroup, RefBParam, RefCGroup, 
                                        RefCParam, RefCMask, RefCResultMatch, RefCResultNoMatch, SubGroupParam);
								}
								else
								{
									// The parameter stays null here and is not added to config.
									ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_INVALID_BASE_TYPE", filename, lineNr);
								}
							}
							else
							{
								// With neither a template nor VALUES, the parameter gets the full
								// Int32 range.
								param = new RangeParam(null, name, displayName, type, paramGroup, userLevel,
									help, format, Int32.MinValue, Int32.MaxValue, column, row, displayParam, size, RefAGroup,
									RefAParam, RefBGroup, RefBParam, RefCGroup, RefCParam, RefCMask, RefCResultMatch,
									RefCResultNoMatch, SubGroupParam);
							}
						}

						if (param != null)
						{
							config.AddParam(param);
						}
						break;
					default:
						break;

				}

				// Clear only after a save, so a call with a null name leaves partly set fields in
				// place.
				ClearFields();
			}
		}

        /** @brief Called for every detected section start tag
        *	@param section: section to process
        *	@return void
        */
		public override void StartSection(string section)
		{
			// Section names are compared in upper case. For a parameter the upper-case form also
			// becomes its name, which is what COMMON=1 looks up in the base config.
			section = section.ToUpper();

			// Saves the previous item first, because the section name written below would
			// otherwise overwrite it.
			SaveLastItem();

			if (section.CompareTo("GLOBAL") == 0)
			{
				state = State.GLOBAL;
				return;
			}
			else if (section.CompareTo("COMMAND") == 0)
			{
				state = State.COMMAND;
				return;
			}
			// now all other sections are params:
			name = section;
			state = State.PARAM;
		}

        /** @brief Called for every detected tag within one section
        *	@param tagName: Name of detected tag
        *	@param tagValue: Value of detected tag
        *	@return void
        */
        public override void AddTag(string tagName, string tagValue)
		{
			// first remove section
			tagName = tagName.Split(':')[1];
			tagName = tagName.ToUpper();

			switch(state)
			{
				case State.GLOBAL:
					ProcessGlobal(tagName, tagValue);
					break;
				case State.COMMAND:
					ProcessCommand(tagName, tagValue);
					break;
				case State.PARAM:
					ProcessParam(tagName, tagValue);
					break;
				default:
					break;

			}
		}

        /** @brief Override default, to get rid of incompatibility
        *	@return string
        */
        public override string CheckError()
		{
			// Always empty, so the per-line confirmation dialog in IniReader never appears for
			// this reader.
			return "";
		}

        /** @brief Reads one tag line of .dat file
        *	@param tagName: Name of detected tag
        *	@param tagValue: Value of detected tag
        *	@param group: name of the section (group) to add to
        *	@return void
        */
        public override void AddKlaModIntTag(string tagName, string tagValue, string group)
		{
			// first remove category
			tagName = tagName.Split(':')[1];

			// The tag name here keeps its original case, unlike in AddTag. A new object is added
			// for every line, and repeated tags are not merged.
			klaModIntParam = new MelvatecModIntParam(group, tagName, tagValue);
			klaModIntConfig.AddKlaModIntParam(klaModIntParam);
		}
		
        /** @brief Process param specific part of read tag
        *	@param tagName: Name of read tag
        *	@param tagValue: Value of read tag
        *	@return void
        */
        private void ProcessParam(string tagName, string tagValue)
		{
			if (tagName.StartsWith("NAME")) 
			{
				displayName = tagValue;
			}
			else if (tagName.StartsWith("SIZE")) 
			{
				size = tagValue;
			}
			else if (tagName.StartsWith("DISPLAY")) 
			{
				displayParam = tagValue;
			}
            else if (tagName.StartsWith("REFA_GROUP"))
            {
                RefAGroup = tagValue;
            }
            else if (tagName.StartsWith("REFA_PARAMETER"))
            {
                RefAParam = tagValue;
            }
            else if (tagName.StartsWith("REFB_GROUP"))
            {
                RefBGroup = tagValue;
            }
            else if (tagName.StartsWith("REFB_PARAMETER"))
            {
                RefBParam = tagValue;
            }
            else if (tagName.StartsWith("REFC_GROUP"))
            {
                RefCGroup = tagValue;
            }
            else if (tagName.StartsWith("REFC_PARAMETER"))
            {
                RefCParam = tagValue;
            }
            else if (tagName.StartsWith("REFC_MASK"))
            {
                RefCMask = tagValue;
            }
            else if (tagName.StartsWith("REFC_RESULTMATCH"))
            {
                RefCResultMatch = tagValue;
            }
            else if (tagName.StartsWith("REFC_RESULTNOMATCH"))
            {
                RefCResultNoMatch = tagValue;
            }
			else if (tagName.StartsWith("USER"))
			{
				userLevel = GetUserLevel(tagValue);
			}
			else if (tagName.StartsWith("HELP"))
			{
				help = tagValue;
				// A HELP tag after the parameter object already exists is copied into it too,
				// because the constructor has already run.
				if (param != null)
				{
					param.Help = tagValue;
				}
			}
			else if (tagName.StartsWith("TYPE"))
			{
				type = GetParamType(tagValue);
			}
			else if (tagName.StartsWith("GROUP"))
			{
				// Groups are given 1-based in the range 1 to 32 and stored 0-based. For example
				// GROUP=3 gives paramGroup 2.
				paramGroup = Utils.ParseInt(tagValue, 1, Types.MAX_GROUP, filename, lineNr) - 1;
				// The first group seen, or any change of group, resets relative layout, so +1
				// counts from the start of the new group.
				if (oldParamGroup == -1)
				{
					oldParamGroup = paramGroup;
					prevColumn = -1;
					prevRow = -1;
				}
				else
				{
					if (oldParamGroup != paramGroup)
					{
						oldParamGroup = paramGroup;
						prevColumn = -1;
						prevRow = -1;
					}
				}
			}
			else if (tagName.StartsWith("SUBGROUP"))
			{
				SubGroupParam = Convert.ToInt32(tagValue);
			}
			else if (tagName.StartsWith("COLUMN"))
			{
				// A signed value is relative to the previous column. After COLUMN=2, prevColumn is
				// 2, so a later COLUMN=+1 gives 2+1-1 = 2 (0-based), which is the third column.
				// When a group starts, prevColumn is -1, so +1 gives -1 as well.
				if (tagValue.Contains("-") || tagValue.Contains("+"))
				{
					column = prevColumn + (Convert.ToInt32(tagValue)) - 1; 
				}
				else
				{ column = Convert.ToInt32(tagValue) - 1; }
				prevColumn = column + 1;
			}
			else if (tagName.StartsWith("COL"))
			{
				if (tagValue.Contains("-") || tagValue.Contains("+"))
				{
					// COL stays 1-based. After COL=2, COL=+1 gives 3, and COL=-1 gives 1.
					col = prevCol + Convert.ToInt32(tagValue);
				}
				else
				{ col = Convert.ToInt32(tagValue); }
				prevCol = col;
			}
			else if (tagName.StartsWith("ROW"))
			{
				if (tagValue.Contains("-") || tagValue.Contains("+"))
				{
					// Same scheme as COLUMN. After ROW=4 (row 3), ROW=+1 gives 4+1-1 = 4.
					row = prevRow + (Convert.ToInt32(tagValue)) - 1; 
				}
				else
				{ row = Convert.ToInt32(tagValue) - 1; }
				prevRow = row + 1;
			}		
			else if (tagName.StartsWith("COMMON"))
			{
				// COMMON=1 takes the template with the same name as this parameter. Any other
				// value names the template, matched in upper case.
				if (tagValue.Equals("1"))
				{
					baseParam = baseConfig.FindParamName(name, -1);
				}
				else
				{
					baseParam = baseConfig.FindParamName(tagValue.ToUpper(), -1);
				}
				if (baseParam == null)
				{
					ErrorHandler.ShowSystemError(Txt.GetText("Tk:ElroRel:ERR_PARAM_DEF"), filename, lineNr);
				}
			}
			else if (tagName.StartsWith("DEFAULT"))
			{
				// no case sensitive compare
			}
			else if (tagName.StartsWith("FORMAT"))
			{
				// Any value other than HEX or DEC leaves the format unchanged.
				tagValue = tagValue.ToUpper();
				if (tagValue.Equals("HEX")) { format = DisplayFormat.FORMAT_HEX; }
				if (tagValue.Equals("DEC")) { format = DisplayFormat.FORMAT_DEC; }
			}					
			else if (tagName.StartsWith("VALUES"))
			{
				// first test for range - two digits seperated  by ..
				int found = tagValue.IndexOf("..");
				// A range needs something before "..". A leading "..", as in "..5", is not a range
				// and is read as a value list instead.
				if (found > 0)	// RANGE FOUND	
				{
					// Range
					string min = tagValue.Substring(0, found); // First part is minimum
					// For example "-10..250" gives min "-10" and max "250". The order of min and
					// max is not checked here.
					string max = tagValue.Substring(found + 2);  // Rest is maximum	
					int minValue = Utils.ParseInt(min, Int32.MinValue, Int32.MaxValue, filename, lineNr);
					int maxValue = Utils.ParseInt(max, Int32.MinValue, Int32.MaxValue, filename, lineNr);
					// make next lines readable

					if (type == ParamType.UNDEF &&  (baseParam == null || baseParam.Type == ParamType.UNDEF))
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_TYPE", filename, lineNr);
					}

					// A non-range template is reported, and any parameter built earlier stays in
					// place.
					if (baseParam == null || typeof(RangeParam).Equals(baseParam.GetType()))
					{
						param = new RangeParam((RangeParam)baseParam, name, displayName, type, paramGroup, userLevel,
							help, format, minValue, maxValue, column, row, displayParam, size, RefAGroup, RefAParam, 
                            RefBGroup, RefBParam, RefCGroup, RefCParam, RefCMask, RefCResultMatch, RefCResultNoMatch,
                            SubGroupParam);
					}
					else
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_INVALID_BASE_TYPE", filename, lineNr);
					}
				}
				else
				{	
					// Get number of values by counting commas
					int commaCount = 0;
					for (int i=0; i<tagValue.Length; i++)
					{
						if (tagValue[i] == COMMA) { commaCount++; }
					}
		
					// declare array of values
					int[] values = new Int32[commaCount+1];
		
					// now parse string and split int's into array
					int index = 0, commaIndex;
					// Takes one value before each comma and shortens tagValue, so the last value
					// is parsed after the loop.
					for (commaIndex = tagValue.IndexOf(COMMA); commaIndex >= 0; commaIndex = tagValue.IndexOf(COMMA))
					{
						string val = tagValue.Substring(0, commaIndex);
						values[index++] = Utils.ParseInt(val, Int32.MinValue, Int32.MaxValue, filename, lineNr);
						tagValue = tagValue.Substring(commaIndex+1);
					}
					// get last parsed
					values[index++] = Utils.ParseInt(tagValue, Int32.MinValue, Int32.MaxValue, filename, lineNr);

					if (type == ParamType.UNDEF &&  (baseParam == null || baseParam.Type == ParamType.UNDEF))
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_TYPE", filename, lineNr);
					}

					if (baseParam == null || typeof(EnumParam).Equals(baseParam.GetType()))
					{
						param = new EnumParam((EnumParam)baseParam, name, displayName, type, paramGroup, userLevel, 
							help, values, column, row, displayParam);
					}
					else
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_INVALID_BASE_TYPE", filename, lineNr);
					}
				}
			}
			else if ((attrib != null && (tagName.StartsWith(attrib) || attrib.Equals("COMBO") && tagName.StartsWith("SELECT"))))
			{			
				// attrib followed by text	
				attribText = tagValue;
			}
			else
			{
				// SELECT param detected - attrib expected but not defined until now	
				if (attrib == null && baseParam != null && typeof(SelectParam).Equals(baseParam.GetType()))
				{
					param = new SelectParam((SelectParam)baseParam, name, displayName, type, paramGroup, userLevel, 
						help, column, row, displayParam, RefAGroup, RefAParam, RefBGroup, RefBParam, RefCGroup, RefCParam,
						RefCMask, RefCResultMatch, RefCResultNoMatch, SubGroupParam);

					// OPTION & VALUE leads to SELECT (BitMask)
					if (tagName.StartsWith("OPTION"))
					{
						attrib = "OPTION";
						attribText = tagValue;
						return;
					}
					// SELECT & VALUE leads to SELECT (single value)
					else if (tagName.StartsWith("SELECT"))
					{
						attrib = "SELECT";
						attribText = tagValue;
						return;
					}
					// COMBO & VALUE leads to SELECT (combo)
					else if (tagName.StartsWith("COMBO"))
					{
						attrib = "COMBO";
						attribText = tagValue;
						return;
					}
				}

				if (tagName.StartsWith("ATTRIB"))
				{
					attrib = tagValue.ToUpper();

					if (type == ParamType.UNDEF &&  (baseParam == null || baseParam.Type == ParamType.UNDEF))
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_TYPE", filename, lineNr);
					}

					if (baseParam == null || typeof(SelectParam).Equals(baseParam.GetType()))
					{
						SelectParam select = new SelectParam((SelectParam)baseParam, name, displayName, type, paramGroup, userLevel,
							help, column, row, displayParam, RefAGroup, RefAParam, RefBGroup, RefBParam, RefCGroup, RefCParam, 
							RefCMask, RefCResultMatch, RefCResultNoMatch, SubGroupParam);
						param = select;

						if (attrib.StartsWith("SELECT"))	// ATTRIB = "single select"
						{
							select.SelectionType = SelectParam.SelectType.SINGLE_RADIO;
						}
						else if (attrib.StartsWith("COMBO"))	// ATTRIB = "single combo"
						{
							select.SelectionType = SelectParam.SelectType.SINGLE_COMBO;
						}
						else	// params without attrib are bit masks
						{
							// Any attribute other than SELECT or COMBO gives a multi-select bit
							// mask.
							select.SelectionType = SelectParam.SelectType.MULTI;
						}

					}
					else
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_INVALID_BASE_TYPE", filename, lineNr);
					}					
				}
				else if (tagName.StartsWith("VALUE") || tagName.StartsWith("MASK"))	
				{	
					// within a select area
					if (attrib == null)
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_ATTR_DEF", filename, lineNr);
					}
					// The errors above only report. Parsing goes on, and a null or non-select
					// parameter makes the cast below throw, which is caught and reported.
					if (param == null)
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:PARAM_DEF", filename, lineNr);
					}
					if (attribText == null)
					{
						ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_ATTR_DEF", filename, lineNr);
					}
					int val = Utils.ParseInt(tagValue, Int32.MinValue, Int32.MaxValue, filename, lineNr);
					try
					{
						((SelectParam)param).AddSelection(attribText, val, col);
					}
	                catch(Exception ex)
	                {
	                    ErrorHandler.ShowSystemError(ex.Message);
	                }
				}			
				else
				{
					ErrorHandler.ShowSystemError("Tk:ElroRel:ERR_UNKNOWN_TAG", filename, lineNr);

				}
			}
		}

        /** @brief Process command specific part of read tag
        *	@param tagName: Name of read tag
        *	@param tagValue: Value of read tag
        *	@return void
        */
        private void ProcessCommand(string tagName, string tagValue)
		{
			if (tagName.StartsWith("NAME"))
			{
				// Each NAME starts a new command, so the previous one is saved first.
				SaveLastItem();
                name = tagValue;
            }
            else if (tagName.StartsWith("VALUE"))
			{
				value = tagValue;
			}
			else if (tagName.StartsWith("USER"))
			{
				userLevel = GetUserLevel(tagValue);
			}
			else if (tagName.StartsWith("HELP"))
			{
				help = tagValue;
			}

			else if (tagName.StartsWith("PROTECT"))
			{
				protect = tagValue;
			}
		}

        /** @brief Process global specific part of read tag
        *	@param tagName: Name of read tag
        *	@param tagValue: Value of read tag
        *	@return void
        */
        private void ProcessGlobal(string tagName, string tagValue)
		{
			if (tagName.StartsWith("GROUP"))
			{
				// Each GROUP starts a new group, so the previous one is saved first.
				SaveLastItem();						
                name = tagValue;
            }
            else if (tagName.StartsWith("SUBGROUP"))
			{
				subGroups.Add(tagValue);
			}
			else if (tagName.StartsWith("SAVE"))
			{
				save = tagValue;
			}
			else if (tagName.StartsWith("IDENT"))
			{
				paramIdent = tagValue;
			}
			else if (tagName.StartsWith("USER"))
			{
				userLevel = GetUserLevel(tagValue);
			}
			else if (tagName.StartsWith("HELP"))
			{
				help = tagValue;
			}			
			else if (tagName.StartsWith("DISPLAY"))
			{
				display = tagValue;
			}
			else if (tagName.Equals("CANSPACE"))
			{
				SaveLastItem();
				// Cast to ushort, so values above 65535 wrap.
				ushort i = (ushort)Utils.ParseInt(tagValue, 0, Int32.MaxValue, filename, lineNr);		
					
				config.SetCanSpace(i);
			}
			else if (tagName.Equals("MEASTAB"))
			{
				// Only "1" turns the measurement tab on. Anything else turns it off.
				if (tagValue.ToUpper().Equals("1"))
				{
					config.SetMeasTab(1);
				}
				else
				{
					config.SetMeasTab(0);
				}
			}
		}

        /** @brief Read configuration of given charactersitic
        *	@param signature: Signature of module wich has the characterstics file in it
        *	@param baseConfig: Reference to config to config where the (new) params will be added
        *	@param config: Reference to config to config where the (new) params will be added
        *	@return void
        */
        public void ReadFile(int signature, Config baseConfig, Config config)
		{
			// The signature argument is not used. The name comes from the module directory and the
			// MelvatecModInt signature string.
			String filename = MelvatecModInt.GetInstance().GetModuleDir() + MelvatecModInt.GetInstance().GetSignatureString() + ".dat";
			ReadFile(filename, baseConfig, config);
		}

        /** @brief Read configuration file
        *	@param filename: filename
        *	@param baseConfig: Reference to config to config where the (new) params will be added
        *	@param config: Reference to config to config where the (new) params will be added
        *	@return void
        */
		public void ReadFile(String filename, Config baseConfig, Config config)
		{
			// When the base directory is ".", a relative layout under Config\Devices is used.
			// Otherwise the file is taken from DatFiles in the config directory.
			if (Utils.GetBaseDir().CompareTo(".") == 0)
			{
				filename = Utils.GetBaseDir() + configPath + filename;
				
			}
            else
			{
				filename = Utils.GetConfigDir() + "DatFiles\\" + filename;
            }

			this.config = config;
			this.baseConfig = baseConfig;

			// Reset the address for parameters
			Param.ResetAddress();

			base.ReadFile(filename);
			// add what is still remaining
			SaveLastItem();
		}

        /** @brief Read KlaModInt config file
        *	@param filename: KlaModInt .dat file
        *	@param baseConfig: Reference to config to config where the (new) params will be added
        *	@param config: Reference to config to config where the (new) params will be added
        *	@return void
        */
        public void ReadKlaModIntFile(String filename, Config baseConfig, Config config)
		{
			if (Utils.GetBaseDir().CompareTo(".") == 0)
			{
				filename = Utils.GetBaseDir() + klaModIntPath + filename;
				
			}
            else
			{
				filename = Utils.GetConfigDir() + "Config\\" + filename;
			}

			// Only this config is used. baseConfig is not needed for module interface files.
			this.klaModIntConfig = config;

			base.ReadKlaModIntFile(filename);
			
		}
	}
}
