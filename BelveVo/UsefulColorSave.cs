/*
 * Stores each colour as its ColorTranslator html string. AddNewColor uses GetUsefulColor to find
 * an existing entry, then moves it or a new entry to the front and trims the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObjectPersistenceLib;

namespace BelveVo
{
    /// <summary>
    /// Keeps the most recently used colours, newest first.
    /// </summary>
    [Serializable]
    public class UsefulColorSave : ObjectPersistence<UsefulColorSave>
    {
        private const int usefulColourSaveMax = 10;

        private List<UsefulColor> usefulColors = new List<UsefulColor>();

        public List<UsefulColor> UsefulColors
        {
            get { return usefulColors; }
            set { usefulColors = value; }
        }

        public void AddNewColor(Color color)
        {
            // Matches on the stored html code, so the same colour always maps to one entry.
            UsefulColor usefulColor = GetUsefulColor(color);
            if (usefulColor == null)
            {
                usefulColor = new UsefulColor() { HtmlColors = ColorTranslator.ToHtml(color) };
                // New colours go to the front, and an existing one is moved there instead of being
                // added again.
                usefulColors.Insert(0, usefulColor);
            }
            else
            {
                usefulColors.Remove(usefulColor);
                usefulColors.Insert(0, usefulColor);
            }
            // Each call adds at most one entry, so removing the last one keeps the cap. For
            // example, 10 colours plus a new one make 11, and the oldest is dropped. A longer list
            // assigned through UsefulColors loses only one entry per call.
            if (usefulColors.Count > usefulColourSaveMax)
            {
                usefulColors.RemoveAt(usefulColors.Count - 1);
            }
        }

        public UsefulColor GetUsefulColor(Color color)
        {
            return usefulColors.FirstOrDefault(u => u.HtmlColors == ColorTranslator.ToHtml(color));
        }
    }
}
