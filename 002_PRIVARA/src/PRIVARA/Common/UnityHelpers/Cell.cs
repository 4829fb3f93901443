/*
 * Holds a grid position as a row and column, which Unity serializes through the private fields,
 * and compares cells by value.
 */
using System;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers
{
    //Cell is basically a 2D position. Like a treasure hunt.
    [Serializable]
    public class Cell : IEquatable<Cell>
    {
        //The top most value
        [SerializeField]
        private int _row;
        //The left most value
        [SerializeField]
        private int _column;

        /// <summary>
        /// Leaves row and column at zero, so new Cell() is position (0,0).
        /// </summary>
        public Cell()
        {
        }

        public Cell(int row, int column)
        {
            this.Row = row;
            this.Column = column;
        }

        public int Row
        {
            get
            {
                return this._row;
            }
            set
            {
                this._row = value;
            }
        }

        public int Column
        {
            get
            {
                return this._column;
            }
            set
            {
                this._column = value;
            }
        }

        /// <summary>
        /// Equal only when both row and column match, so (2,3) equals (2,3) but not (3,2); a null
        /// argument gives false.
        /// </summary>
        public bool Equals(Cell other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.Row == other.Row && this.Column == other.Column)
            {
                return true;
            }

            return false;
        }
    }
}
