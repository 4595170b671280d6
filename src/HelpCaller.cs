using System;

namespace ElroRel
{
    /// <summary>
    /// In order to have a frame with a menu strip that likes to be informed
    /// about the actual opened help file, this help caller interface is used as 
    /// calling back mechanism
    /// </summary>
    public interface HelpCaller
    {
        /// <summary>
        /// When setting a help file name, the updating for help information in 
        /// listeners view is triggered
        /// </summary>
        /// <param name="helpFileName"></param>
        void SetHelp(String helpFileName);
    }
}
