/*
 * Shared constants for the program: the two access mode strings, integer bounds, the numeric codes
 * that pick a sort column, and the two sort direction flags.
 */
using System;

namespace ElroRel
{
    class Types
    {
        public const string VIEW_ONLY = "ViewOnly";
        public const string VIEW_AND_MODIFY = "ViewAndModify";

        public const int MAX_UINT = 2147483647;
        public const int MIN_INT = -2147483648;
        public const int MAX_INT = 2147483647;
        public const int MAX_GROUP = 32;

        /// <summary>
        /// Sort codes run from 1 to 9, so 0 selects no column.
        /// </summary>
        public const int SORT_INT = 1;
        public const int SORT_NAME = 2;
        public const int SORT_SIGNATUR = 3;
        public const int SORT_SERNU = 4;
        public const int SORT_SW = 5;
        public const int SORT_HW = 6;
        public const int SORT_CANID = 7;
        public const int SORT_COMMENT = 8;
        public const int SORT_STATUS = 9;

        public const Boolean ASCENDING_SORT = true;
        public const Boolean DESCENDING_SORT = false;
    }
}
