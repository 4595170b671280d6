/*
 * Base panel for one parameter editor. It fixes a layout grid shared by every editor and sends the
 * attached Param's help text to the HelpCaller when the pointer moves over the panel or help is
 * requested. Subclasses supply the Param, the height, the user level and the refresh step through
 * the abstract members.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace ElroRel
{
	public abstract class ParamComponent : Panel {
        private HelpCaller helpCaller;
        protected const int HEIGHT = 37;
        public const int MARGIN = 10;
        public const int REST_WIDTH = 80;
        /// <summary>
        /// Static, so setting LabelWidth changes the grid for every component, including GetWidth
        /// and the column x positions computed after the change.
        /// </summary>
        protected static int labelWidth = 150;
        public static int LabelWidth {
            get { return labelWidth; }
            set { labelWidth = value; }
        }
        private IContainer components;

        public abstract UserLevel GetUserLevel();
        public abstract int GetHeight();
        public abstract bool UpdateValue();
        public abstract Param GetParam();

        public ParamComponent(HelpCaller helpCaller) {
			this.helpCaller = helpCaller;
			InitializeComponent();
		}

		public void SetPosition(int col, int y) {
			// Columns are one full width apart. For example, column 1 with the default label width
			// gives x = 10 + 1 * (150 + 80 + 10) = 250.
			int x = MARGIN + col * (labelWidth + REST_WIDTH + MARGIN);
			Location = new Point(x, y);
		}

		public int GetYEndPos() {
			// Adds MARGIN below the panel, so the result is the y where the next component in the
			// same column can start.
			return Location.Y + Size.Height + MARGIN;
		}

		public static int GetWidth() {
			return labelWidth + REST_WIDTH + MARGIN;
		}

		/// <summary>
		/// Without a Param attached there is no help to show.
		/// </summary>
		protected void paramComp_HelpRequested(object sender, HelpEventArgs hlpevent) {
			if (GetParam() != null) {
				helpCaller.SetHelp(GetParam().Help);
			}
		}

		protected void paramComp_MouseMove(object sender, MouseEventArgs e) {
			if (GetParam() != null) {
				helpCaller.SetHelp(GetParam().Help);
			}
		}

        public int GetColumn() {
            Param param = GetParam();
            // Returns -1 when no Param is attached, so callers can tell it apart from a real
            // column; GetRow follows the same rule.
            if (param == null) {
                return -1;
            }
            return param.Col;
        }

        public int GetRow() {
            Param param = GetParam();
            if (param == null) {
                return -1;
            }
            return param.Row;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
