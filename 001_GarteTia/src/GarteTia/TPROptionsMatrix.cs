using System;
using System.Collections.Generic;

namespace GarteTia
{
    /// <summary>
    /// Komplette OptioncsMatrix
    /// </summary>
    public class TPROptionsMatrix
    {
        /// <summary>
        /// Basis entries and matrix rows are separate lists; nothing here links them or keeps them
        /// in step.
        /// </summary>
        public TPRSymbolList BasisEntries;
        public List<TPROptionsMatrixEntry> Matrix;
    }

    /// <summary>
    /// Container für eine OptionsMatrix
    /// </summary>
    public class TPROptionsMatrixEntry
    {
        public string           WPKBAS;
        public string           WPKVWD;
        public string           SYM;
        public string           SYM_EX;
        public string           TabLBL;
        public long             Exchange;
        public bool             Used;
        public TPROptionsMatrixElementList OptionsMatrixElements;
    }

    /// <summary>
    /// Container für eine OptionsMatrixElementList
    /// </summary>
    public class TPROptionsMatrixElementList : List<TPROptionsMatrixElement>
    {
    }

    /// <summary>
    /// Container für ein Options Matrix-Element
    /// </summary>
    public class TPROptionsMatrixElement
    {
        /// <summary>
        /// Compare orders elements first by TerminationDate, then StrikePrice, then
        /// OptionsSequenceNo.
        /// </summary>
        public float StrikePrice;
        public DateTime TerminationDate;
        public int OptionsSequenceNo;

        public TPRSymbol CallOption;
        public TPRSymbol PutOption;

        /// <summary>
        /// Vergleich zweier OptionsMatrixElement
        /// </summary>
        /// <param name="om">OptionMatrixElement mit dem verglichen werden soll</param>
        /// <returns>Verglichsergebnis</returns>
        /// <remarks>-1 kleiner, 1 groesser, 0 gleich</remarks>
        public int Compare(TPROptionsMatrixElement om)
        {
            // Example: same date with strikes 100 and 110 gives -1. Same date and strike with
            // sequence 3 against 2 gives 1. A NaN strike compares false both ways, so the order
            // falls through to the sequence number. A null argument throws.
            int rVal = 0;
            if (this.TerminationDate < om.TerminationDate)
                rVal = -1;
            else if (this.TerminationDate > om.TerminationDate)
                rVal = 1;
            else if (this.StrikePrice < om.StrikePrice)
                rVal = -1;
            else if (this.StrikePrice > om.StrikePrice)
                rVal = 1;
            else if (this.OptionsSequenceNo < om.OptionsSequenceNo)
                rVal = -1;
            else if (this.OptionsSequenceNo > om.OptionsSequenceNo)
                rVal = 1;

            return rVal;
        }
    }
}
