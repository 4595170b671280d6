/*
 * Keeps the current access level and checks passwords against stored numeric codes. The
 * constructor reads the saved codes and a level marker from KlaSettings. Setting CurrentUserLevel
 * writes the matching marker back and saves the application settings, so the level survives a
 * restart. Passwords are never kept as text: EncodePassword turns each one into a long, and
 * PasswordValid and ChangePassword compare and store only that number.
 */
using System;

namespace ElroRel
{
    public enum UserLevel
    {
        DEFAULT,
        OPERATOR,
        SYSTEM,
        UNDEF
    }

    class User
    {
        public const string LEVELSTR_DEFAULT = "DEFAULT";
        public const string LEVELSTR_OPERATOR = "OPERATOR";
        public const string LEVELSTR_SYSTEM = "SYSTEM";

        /// <summary>
        /// Index of the SYSTEM entry in pwd, equal to (int)UserLevel.SYSTEM.
        /// </summary>
        private const int SYSTEM_LEVEL = 2;

        /// <summary>
        /// Markers written to KlaSettings.Show, one per level; the constructor maps them back, and
        /// any other value means DEFAULT.
        /// </summary>
        private const long LEVEL_SAVE_DEFAULT = 0x00000000;
        private const long LEVEL_SAVE_OPERATOR = 0x747D155D;
        private const long LEVEL_SAVE_SYSTEM = 0x9D8DCCA2;

        private UserLevel currentUserLevel;
        public UserLevel CurrentUserLevel
        {
            get
            {
                return currentUserLevel;
            }
            // UNDEF matches no case, so Show keeps its old value, but the settings are still
            // saved.
            set
            {
                currentUserLevel = value;
                KlaSettings ksettings = KlaSettings.GetInstance();
                switch(currentUserLevel)
                {
                    case UserLevel.DEFAULT:
                        ksettings.Show = LEVEL_SAVE_DEFAULT;
                        break;

                    case UserLevel.OPERATOR:
                        ksettings.Show = LEVEL_SAVE_OPERATOR;
                        break;

                    case UserLevel.SYSTEM:
                        ksettings.Show = LEVEL_SAVE_SYSTEM;
                        break;
                }
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Stored password codes indexed by (int)UserLevel; the DEFAULT and OPERATOR slots both
        /// load the Operator setting.
        /// </summary>
        private long[] pwd = new long[3];

        public User()
        {
            currentUserLevel = UserLevel.DEFAULT;

            KlaSettings ksettings = KlaSettings.GetInstance();
            pwd[0] = ksettings.Operator;
            pwd[1] = ksettings.Operator;
            pwd[2] = ksettings.System;

            long value = ksettings.Show;
            switch (value)
            {
                case LEVEL_SAVE_DEFAULT:
                    currentUserLevel = UserLevel.DEFAULT;
                    break;

                case LEVEL_SAVE_OPERATOR:
                    currentUserLevel = UserLevel.OPERATOR;
                    break;

                case LEVEL_SAVE_SYSTEM:
                    currentUserLevel = UserLevel.SYSTEM;
                    break;

                default:
                    currentUserLevel = UserLevel.DEFAULT;
                    break;
            }
        }

        /// <summary>
        /// Each position i adds ((i+1)(i+13)(i+29))^4, plus the sum of (j+7)(j+123) for every j
        /// from 0 up to one below the character code. Example: one character with code 2 gives
        /// 377^4 = 20,200,652,641 plus 861 + 992, which is 20,200,654,494. For long passwords the
        /// terms pass the long range, and the sum wraps in the default unchecked context.
        /// </summary>
        private long EncodePassword(String password)
        {
            long retValue = 0;
            for (int i = 0; i < password.Length; i++)
            {
                long value;
                long base_value = (i + 1) * (i + 13) * (i + 29);
                value = base_value * base_value * base_value * base_value;

                for (int j = 0; j < (int)password[i]; j++)
                {
                    value += (j + 7) * (j + 123);
                }

                retValue += value;
            }
            return retValue;
        }

        /// <summary>
        /// A password that matches the SYSTEM code passes for every level. UserLevel.UNDEF casts to
        /// 3, which is outside pwd, and throws IndexOutOfRangeException.
        /// </summary>
        public Boolean PasswordValid(UserLevel newLevel, String password)
        {
            long coded_pwd = EncodePassword(password);
            if (coded_pwd == pwd[(int) newLevel] || coded_pwd == pwd[SYSTEM_LEVEL])
                return true;
            else
                return false;
        }

        /// <summary>
        /// The old password is checked against the current level, so the SYSTEM password also
        /// authorises the change. The new code replaces that level's slot and is saved to
        /// KlaSettings for OPERATOR and SYSTEM.
        /// </summary>
        public Boolean ChangePassword(String oldPassword, String newPassword)
        {
            if (PasswordValid(currentUserLevel, oldPassword))
            {
                int index = (int) currentUserLevel;
                pwd[index] = EncodePassword(newPassword);
                switch (currentUserLevel)
                {
                    case UserLevel.OPERATOR:
                        KlaSettings.GetInstance().Operator = pwd[index];
                        break;

                    case UserLevel.SYSTEM:
                        KlaSettings.GetInstance().System = pwd[index];
                        break;
                }
                Properties.Settings.Default.Save();
                return true;
            }
            else
                return false;
        }

        public Boolean isSuperUser()
        {
            if (currentUserLevel == UserLevel.SYSTEM) 
                return true;

            return false;
        }

        public Boolean isDefaultUser()
        {
            if (currentUserLevel == UserLevel.DEFAULT)
                return true;

            return false;
        }
    }
}
