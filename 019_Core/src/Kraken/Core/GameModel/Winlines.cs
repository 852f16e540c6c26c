using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;

namespace Kraken.Core.GameModel
{
    public class Winlines : ParsedObject
    {
        protected int _Width = 0;
        protected List<int[]> _WinLineShapes = null;

        public Winlines(string uniqueName, IEnumerable<Int32[]> winLines, int width) : base(uniqueName)
        {
            if (uniqueName == null)
                uniqueName = Guid.NewGuid().ToString();

            Name = uniqueName;

            _WinLineShapes = winLines != null ? winLines.ToList() : new List<int[]>();
            _Width = width;
        }

        internal Winlines(XElement xmlNode) : base(xmlNode)
        {
            // Scans every descendant, so nested "data" or "width" nodes count too, and a later one
            // replaces an earlier one. With no "data" node the list stays null, and GetCount then
            // throws.
            foreach (var node in xmlNode.Descendants())
                switch (node.Name.ToString().ToLowerInvariant())
                {
                    case "data":

                        List<String> lineData =
                            node.Descendants().Cast<XElement>().Where(cn => cn.Name.ToString().ToLowerInvariant().Equals("line"))
                                .Select(cn => cn.Value).ToList();

                        _WinLineShapes = new List<int[]>();

                        for (int line = 0; line < lineData.Count; line++)
                        {
                            // Each line is comma-separated reel rows, e.g. "1,1,0" becomes
                            // [1,1,0]. Int32.Parse throws on empty or non-numeric entries.
                            string[] strA = lineData[line].Split(',');

                            _WinLineShapes.Add(new int[strA.Length]);

                            for (int i = 0; i < strA.Length; i++)
                                _WinLineShapes[line][i] = Int32.Parse(strA[i]);
                        }

                        lineData.Clear();

                        break;
                    case "width":

                        _Width = Int32.Parse(node.Value);

                        break;

                }
        }

        /// <summary>
        /// gets all the defined winlines winline is defined as an array of int's [indexes of what line each reel idex should be on]
        /// </summary>
        /// <returns></returns>
        public virtual int[][] GetLines()
        {
            // A new outer array, but the line arrays inside are shared with this object.
            return _WinLineShapes?.ToArray();
        }

        /// <summary>
        /// gets current amount of defined winlines
        /// </summary>
        /// <returns></returns>
        public virtual int GetCount()
        {
            return _WinLineShapes.Count;
        }

        /// <summary>
        /// gets win line arrangement at id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual int[] GetLine(int id)
        {
            if (id < 0 || id >= _WinLineShapes.Count)
                throw new ArgumentOutOfRangeException(nameof(id));

            return _WinLineShapes[id];
        }

        /// <summary>
        /// sets win line arrangement at id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="winline"></param>
        public virtual void SetLine(int id, int[] winline)
        {
            if (id < 0 || id >= _WinLineShapes.Count)
                throw new ArgumentOutOfRangeException(nameof(id));

            // The line's length is not checked against the width.
            _WinLineShapes[id] = winline;
        }

        public void ReplaceWinlines(IEnumerable<Int32[]> newWinlines)
        {
            // Copies the sequence; the width is left unchanged, and a null argument throws.
            _WinLineShapes = new List<Int32[]>(newWinlines);
        }

        /// <summary>
        /// 'fixes' winline array to be totally indexed 
        /// </summary>
        private void ReshapeArray()
        {
            // Every line becomes exactly _Width long: with width 3, [2,1] becomes [2,1,0] and
            // [1,1,1,1] becomes [1,1,1].
            List<int[]> newArray = new List<int[]>();

            for (int i = 0; i < _WinLineShapes.Count; i++)
                newArray.Add(new int[_Width]);

            for (int l = 0; l < _WinLineShapes.Count; l++)
            {
                if (_WinLineShapes == null)
                    break;

                for (int w = 0; w < _Width; w++)
                    if (_WinLineShapes.Count > l && _WinLineShapes[l].Length > w)
                        newArray[l][w] = _WinLineShapes[l][w];
            }

            _WinLineShapes = newArray;
        }

        /// <summary>
        /// Adds new winline
        /// </summary>
        /// <param name="newline"></param>
        /// <returns>Line id</returns>
        public virtual int AddWinline(int[] newline)
        {
            // No length check against the width; call SetWidth to pad or trim.
            _WinLineShapes.Add(newline);

            return _WinLineShapes.Count - 1;
        }

        /// <summary>
        /// removes winline at id
        /// </summary>
        /// <param name="id"></param>
        public virtual void RemoveWinLine(int id)
        {
            // Later lines shift down one, so their ids change.
            _WinLineShapes.RemoveAt(id);
        }


        /// <summary>
        /// gets the defined width these win lines are assigned to.
        /// </summary>
        /// <returns></returns>
        public virtual int GetWidth()
        {
            return _Width;
        }

        /// <summary>
        /// Reshapes the line array to the new width and such that all lines have values for all reelstrips.
        /// NB dose not change reel strip count.
        /// </summary>
        /// <param name="newWidth"></param>
        public virtual void SetWidth(int newWidth)
        {
            _Width = newWidth;
            ReshapeArray();
        }
    }
}
