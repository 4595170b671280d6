/*
 * Holds the settings of one parameter group. After construction only Ident and Save can be
 * changed. The parameter components read Display to decide whether their controls start out
 * editable.
 */
using System;
using System.Collections.Generic;

namespace ElroRel
{
    class ParamGroup
    {
        private string name;
        private string ident;
        private string save;
        private UserLevel userLevel;
        private string help;
        private string display;
        private List<string> subGroups;

        public String Name
        {
            get { return name; }
        }

        public string Ident
        {
            get { return ident; }
            set { ident = value; }
        }

        public string Save
        {
            get { return save; }
            set { save = value; }
        }

        public UserLevel UserLevel
        {
            get { return userLevel; }
        }

        public String Help
        {
            get { return help; }
        }

        public String Display
        {
            get { return display; }
        }

        public List<String> SubGroups
        {
            get { return subGroups; }
        }

        public ParamGroup(String name, String ident, UserLevel userLevel, String help, String display,
            List<string> subGroups, String save)
        {
            this.name = name;
            // A null ident falls back to the name, so Ident equals Name unless an ident is given.
            if (ident == null)
            {
                this.ident = name;
            }
            else
            {
                this.ident = ident;
            }
            this.userLevel = userLevel;
            this.help = help;
            this.display = display;
            // The caller's list is kept by reference, so later changes to it show through
            // SubGroups.
            this.subGroups = subGroups;
            this.save = save;
        }
    }
}
