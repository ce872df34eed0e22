/*
 * A list of strings that also carries one integer, Index, which the list itself never checks
 * against Count or updates.
 */
using System;
using System.Collections.Generic;

namespace VallaNix
{
    public class IndexedStringCollection : List<String>
    {
        private int _index;

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public IndexedStringCollection() : base()
        {
        }
    }
}
