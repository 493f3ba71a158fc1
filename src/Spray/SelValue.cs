/*
 * Keeps the sprinkler-layout settings as static fields shared by every panel, and splits a length
 * into sprinkler offsets. SprayUc reads these fields to fill its controls and writes them back as
 * the user edits. height is in feet; SprayUc shows it in millimetres, so the default 8.2021 ft
 * appears as 2500. GetSides places the first offset so the pattern is centred and the steps stay
 * at multiples of bn.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Autodesk.Revit.DB.Plumbing;

using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Architecture;
using RalbeTec.ExtEvent;

namespace RalbeTec.Spray
{
    //SelValue 类如果要多实例使用，需要放在非静态类中。
    public class SelValue
    {
        public static BuiltInCategory builtInCategory = BuiltInCategory.OST_Sprinklers;
        public static string familyName = @"喷头 - ZST 型 - 闭式 - 下垂型";
        public static string familySymbolName = @"ZSTX-15 - 57°C";
        public static int rate = 1;
        public static double b0 = 12 * 150;
        public static double ba = 12 * 300;
        public static double bb = 4000;
        public static double bd0 = 100;
        public static double bd1 = 12 * 150;
        public static double bA = 12.50;
        public static double bn = 50;
        public static List<Room> rooms = null;

        public static Autodesk.Revit.DB.Line firstLine = null;
        public static Autodesk.Revit.DB.Line secondLine = null;
        public static SelHeightWay selHeightWay = SelHeightWay.LevelHeight;
        public static double height = 8.202099737532809;
        public static bool DeleteRoomSpary = false;
        public static bool HideSubLine = false;
        public static bool AddDim = true;
        /// <summary>
        /// For length 10000, bb 4000 and bn 50: count = 3, span = 3333.3 rounded down to 3300, the
        /// first offset = (10000 − 6600) / 2 = 1700, so the result is 1700, 5000, 8300. For length
        /// 3000, count = 1 and the result is only 1500.
        /// </summary>
        public static List<double> GetSides(double length)
        {
            List<double> sides = new List<double>();

            // This is the number of segments needed so that no segment is longer than bb.
            double count = Math.Ceiling(length / bb);

            double span = count == 1 ? 0 : length / count;
            // The span is rounded down to a multiple of bn, so spacing never grows past length /
            // count.
            span = Math.Floor(span / bn) * bn;
            double fixedValue = (length - span * (count - 1)) / 2;
            fixedValue = Math.Ceiling(fixedValue / bn) * bn;//50的整数倍
            sides.Add(fixedValue);
            if (span > 0)
            {
                double right = fixedValue + span;
                // Steps stop at the last offset that still lies within the length.
                while (right <= length)
                {
                    sides.Add(right);
                    right += span;
                }
            }

            return sides;
        }


    }
}
