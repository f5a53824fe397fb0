using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// A page that keeps its own copy of a host page's values.
    /// </summary>
    internal class Page : IPageEx
    {
        /// <summary>
        /// All values are fixed at construction; nothing is read from a host page later.
        /// </summary>
        internal Page(int number, int sheetNumber, DateTime creationDateTime, string outputFileName, IDictionary<string, string> properties)
        {
            Number = number;
            SheetNumber = sheetNumber;
            CreationDateTime = creationDateTime;
            OutputFileName = outputFileName;
            // The dictionary is kept as given, not copied, so later changes to it by the caller
            // show through.
            Properties = properties;
        }

        public int Number { get; }
        public int SheetNumber { get; }
        public DateTime CreationDateTime { get; }
        public string OutputFileName { get; }
        public IDictionary<string, string> Properties { get; }
    }
}
