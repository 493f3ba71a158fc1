/*
 * A Revit user control that collects sprinkler layout settings: hazard class, spacing limits, a
 * rounding modulus, sprinkler family and type, a room source and a head height. Choosing a hazard
 * rewrites the spacing limits and calls InitCtrl, which refreshes the text boxes and rebuilds the
 * family and type lists while its own handlers are detached. Rooms come from the Revit pick UI,
 * from a popup listing the rooms on the active view's level, or from a request raised through an
 * external event. WPFDialog calls Appload by name through reflection when its confirm button is
 * pressed, and Appload turns longSide, shortSide, bb and bn into the offset series in LongSides
 * and ShortSides.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RalbeTec
{
    /// <summary>
    /// SprayCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class SprayCtrl : UserControl
    {
        public static string Tiltle = "布置喷淋喷头";
        /// <summary>
        /// First offset (d1) and spacing (d2) for the long and short sides, in the units of
        /// longSide and shortSide; Getd sets all four.
        /// </summary>
        private double longd1 = 0, longd2 = 0, shord1 = 0, shord2 = 0;
        /// <summary>
        /// Only the second constructor sets these, so with the first one both stay 0.
        /// </summary>
        private double longSide, shortSide;
        private Autodesk.Revit.DB.Document doc;
        private UIDocument uidoc;
        public Spray.RequestHandler RequestHandler;
        public ExternalEvent ExternalEvent;
        private string familyName;
        private string familySymbolName;
        /// <summary>
        /// Values shown in the text boxes. comboBox0_SelectionChanged overwrites ba, bb, bd1 and bA
        /// for each hazard class, and bn is the modulus Getd rounds to. The defaults equal hazard
        /// index 1.
        /// </summary>
        public double b0=1800, ba = 3600, bb = 4000, bd0 = 100, bd1 = 1800, bA = 12.5, bn=50;
        /// <summary>
        /// Appload only appends to these lists and nothing here clears them, so each call adds
        /// another series after the previous one.
        /// </summary>
        public List<double> LongSides=new List<double>();
        public List<double> ShortSides=new List<double>();
        public FamilySymbol familySymbol = null;
        private BuiltInCategory builtInCategory = BuiltInCategory.OST_Sprinklers;
        private List<Room> rooms = new List<Room>();
        /// <summary>
        /// rb11_Checked replaces this with tb1's value divided by 304.8 (millimetres per foot),
        /// with -1 for rb12, or with the sketch plane's Z for rb13.
        /// </summary>
        private double SprayHeight = 3000;
        private bool HideSubLine = false, HasDim = false, DeleteRoomSpary=false;
        /// <summary>
        /// longSide and shortSide stay 0 with this constructor, so Appload yields a single 0 offset
        /// for each side.
        /// </summary>
        public SprayCtrl(UIDocument uidocument)
        {
            InitializeComponent();
            uidoc = uidocument;
            doc = uidocument.Document;
            image0.Source = GetBitmapImage(Properties.Resources.M2);
            // Index 1 matches the default field values, so the shown hazard agrees with ba, bb,
            // bd1 and bA.
            comboBox0.SelectedIndex = 1;
            InitCtrl();
        }
        public SprayCtrl(UIDocument uidocument, double LongSide,double ShortSide)
        {
            InitializeComponent();
            uidoc = uidocument;
            doc = uidocument.Document;
            longSide = LongSide;
            shortSide = ShortSide;
            image0.Source = GetBitmapImage(Properties.Resources.M2);
            comboBox0.SelectedIndex = 1;
            InitCtrl();
        }
        /// <summary>
        /// Runs again on every hazard change and resets the family and type to the first ones in
        /// the lists. Its handlers are detached first, so none is attached twice and resetting the
        /// lists fires none of them.
        /// </summary>
        private void InitCtrl()
        {
            comboBox0.SelectionChanged -= comboBox0_SelectionChanged;
            comboBox1.SelectionChanged -= comboBox1_SelectionChanged;
            comboBox2.SelectionChanged -= comboBox2_SelectionChanged;
            rb01.Checked -= rb01_Checked;
            rb02.Checked -= rb01_Checked;
            rb03.Checked -= rb01_Checked;
            rb11.Checked -= rb11_Checked;
            rb12.Checked -= rb11_Checked;
            rb13.Checked -= rb11_Checked;
            // The values are written with the current culture, the same culture double.TryParse
            // uses when tbn_TextChanged reads bn back.
            tb0.Text = b0.ToString();
            tba.Text = ba.ToString();
            tbb.Text = bb.ToString();
            tbd0.Text = bd0.ToString();
            tbd1.Text = bd1.ToString();
            tbA.Text = bA.ToString();
            tbn.Text = bn.ToString();
            // comboBox0's handler goes back on before the lists are rebuilt, but the family and
            // type handlers only afterwards. This keeps the ItemsSource and SelectedItem
            // assignments below from re-entering comboBox1_SelectionChanged.
            comboBox0.SelectionChanged += comboBox0_SelectionChanged;
            var familys = DoFamily.GetFamilyNameList(doc, builtInCategory);
            comboBox1.ItemsSource = familys;
            // With no sprinkler family loaded, both lists are empty and familySymbol stays null.
            familyName = familys.FirstOrDefault();
            comboBox1.SelectedItem = familyName;
            var types = DoFamily.GetFamilySymbolNameList(doc, builtInCategory, familyName);
            familySymbolName = types.FirstOrDefault();
            comboBox2.ItemsSource = types;
            comboBox2.SelectedItem = familySymbolName;
            familySymbol = DoFamily.GetFamilySymbol(doc, builtInCategory, familySymbolName);
            comboBox1.SelectionChanged += comboBox1_SelectionChanged;
            comboBox2.SelectionChanged += comboBox2_SelectionChanged;
            rb01.Checked += rb01_Checked;
            rb02.Checked += rb01_Checked;
            rb03.Checked += rb01_Checked;
            rb11.Checked += rb11_Checked;
            rb12.Checked += rb11_Checked;
            rb13.Checked += rb11_Checked;
        }

        /// <summary>
        /// Keeps the type list in step with the chosen family: it lists that family's type names,
        /// selects the first and resolves familySymbol. comboBox2's handler is off meanwhile, so
        /// the symbol is resolved only once. First() throws if the family has no types, unlike
        /// FirstOrDefault in InitCtrl.
        /// </summary>
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBox2.SelectionChanged -= comboBox2_SelectionChanged;
            familyName = comboBox1.SelectedItem as string;
            var types = DoFamily.GetFamilySymbolNameList(doc, builtInCategory, familyName);
            familySymbolName = types.First();
            comboBox2.ItemsSource = types;
            comboBox2.SelectedItem = familySymbolName;
            familySymbol = DoFamily.GetFamilySymbol(doc, builtInCategory, familySymbolName);
            comboBox2.SelectionChanged += comboBox2_SelectionChanged;
        }

        /// <summary>
        /// Resolves the chosen type name to its symbol, searching only the sprinkler category.
        /// </summary>
        private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            familySymbolName = comboBox2.SelectedItem as string;
            familySymbol = DoFamily.GetFamilySymbol(doc, builtInCategory, familySymbolName);
        }
        /// <summary>
        /// Builds each side's series as d1, d1+d2, d1+2·d2 and so on while the value does not pass
        /// the side length. Example: long side 9000, bb 4000, bn 50 gives d2 3000 and d1 1500, so
        /// LongSides gains 1500, 4500 and 7500, and 10500 ends the loop.
        /// </summary>
        public void Appload()
        {
            Getd();
            LongSides.Add(longd1);
            // With one head d2 is 0 and the loop would never advance, so only d1 is added.
            if (longd2 > 0)
            {
                double longside = longd1 + longd2;
                while (longside <= longSide)
                {
                    LongSides.Add(longside);
                    longside+= longd2;
                }
            }
            ShortSides.Add(shord1);
            if (shord2 > 0)
            {
                double shortside = shord1 + shord2;
                while (shortside <= shortSide)
                {
                    ShortSides.Add(shortside);
                    shortside += shord2;
                }
            }
        }
        /// <summary>
        /// The head count is the side divided by bb, rounded up. d2 is the side divided by that
        /// count, rounded down to a multiple of bn, and d1 is half of what is left after the inner
        /// gaps, rounded up to bn. Example: side 7300, bb 4000, bn 50 gives count 2, d2 3650 and d1
        /// 1825, which rounds up to 1850.
        /// </summary>
        private void Getd()
        {
            double num1 = Math.Ceiling(longSide / bb);
            // A side no longer than bb gets one head, so the spacing is 0 and d1 becomes half the
            // side; a zero side gives 0 for both.
            longd2 = num1 <= 1 ? 0 : longSide / num1;
            longd2 = Math.Floor(longd2 / bn) * bn;
            longd1 = (longSide - longd2 * (num1 - 1)) / 2;
            longd1 = Math.Ceiling(longd1 / bn) * bn;

            // The same computation for the short side.
            double num2 = Math.Ceiling(shortSide / bb);
            shord2 = num2 <= 1 ? 0 : shortSide / num2;
            shord2 = Math.Floor(shord2 / bn) * bn;
            shord1 = (shortSide - shord2 * (num2 - 1)) / 2;
            shord1 = Math.Ceiling(shord1 / bn) * bn;
        }

        /// <summary>
        /// Encodes the GDI+ bitmap as PNG into a memory stream and uses that stream as the WPF
        /// image source.
        /// </summary>
        public static BitmapImage GetBitmapImage
            (System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();
            MemoryStream ms = new MemoryStream();

            bitmap.Save(ms, ImageFormat.Png);
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            return bitmapImage;
        }

        /// <summary>
        /// Maps hazard index 0 to 3 onto fixed ba, bb, bd1 and bA values and leaves b0, bd0 and bn
        /// as they are. Any other index, such as -1 with nothing selected, keeps the current
        /// values. InitCtrl then rewrites the boxes and resets family and type to the first
        /// entries.
        /// </summary>
        private void comboBox0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (comboBox0.SelectedIndex)
            {
                case 0:
                    ba = 4400;bb = 4500;bd1 = 2200;bA = 20;
                    break;
                case 1:
                    ba = 3600; bb = 4000; bd1 = 1800; bA = 12.5;
                    break;
                case 2:
                    ba = 3400; bb = 3600; bd1 = 1700; bA = 11.5;
                    break;
                case 3:
                    ba = 3000; bb = 3600; bd1 = 1500; bA = 9;
                    break;
            }
            InitCtrl();
        }

        /// <summary>
        /// Only digits, '.' and '-' get through, in any order, so text such as "1-2" can still be
        /// typed; tbn_TextChanged then ignores anything it cannot parse.
        /// </summary>
        private void tbn_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Only bn is read back from its box; the other text boxes are not parsed here.
        /// </summary>
        private void tbn_TextChanged(object sender, TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
            double value;
            // Text that cannot be parsed, such as "-" or an empty box, and a modulus that is not
            // positive leave the previous modulus in place.
            if (double.TryParse(tb.Text, out value) && value > 0)
                bn = value;
        }

        private void label0_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click toggles popup0, and leaving the popup closes it.
            if (!popup0.IsOpen) popup0.IsOpen = true;
            else popup0.IsOpen = false;
        }

        private void popup0_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            popup0.IsOpen = false;
        }
        /// <summary>
        /// Shared by rb01, rb02 and rb03 and switched on the control name. rb01 queues a
        /// SelectRooms request and raises the external event, so RequestHandler and ExternalEvent
        /// must already be set by the creator before rb01 is checked. rb03 disables rb12 and rb01
        /// or rb02 enable it again.
        /// </summary>
        private void rb01_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rb01":
                    popup1.IsOpen = false;
                    rb12.IsEnabled = true;
                    RequestHandler.Request.Make(Spray.RequestId.SelectRooms);
                    ExternalEvent.Raise();
                    break;
                case "rb02":
                    rb12.IsEnabled = true;
                    break;
                case "rb03":
                    popup1.IsOpen = false;
                    rb12.IsEnabled = false;
                    break;
            }
        }
        /// <summary>
        /// Replaces the room list with the picked rooms. PickObjects throws when the user cancels,
        /// and in that case the list stays cleared.
        /// </summary>
        private void SelectRooms()
        {
            rooms.Clear();
            IList<Reference> list = uidoc.Selection.PickObjects(ObjectType.Element, new RoomSelectionFilter(), "选择房间");
            if (list!=null)
            {
                foreach (Reference reference in list)
                {
                    Room room = doc.GetElement(reference) as Room;
                    rooms.Add(room);
                }
            }
        }
        /// <summary>
        /// Rebuilds rooms from every item in listBox0, whether checked or not, looking each room up
        /// by its displayed name.
        /// </summary>
        private void listBox0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            rooms.Clear();
            foreach (var item in listBox0.Items)
            {
                CheckBox cb=item as CheckBox;
                string roomname = cb.Content.ToString();
                Room room = DoRoom.GetRoomFromName(doc, roomname);
                rooms.Add(room);
            }
        }
        private void SelectPolgon()
        {

        }
        private void rb11_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            switch (rb.Name)
            {
                case "rb11":
                    SprayHeight=Convert.ToDouble(tb1.Text)/304.8;
                    break;
                case "rb12":
                    SprayHeight=-1;
                    break;
                case "rb13":
                    SprayHeight=doc.ActiveView.SketchPlane.GetPlane().Origin.Z;
                    break;
            }
        }
        /// <summary>
        /// Each click toggles the room popup, and leaving the popup closes it.
        /// </summary>
        private void rb02_Click(object sender, RoutedEventArgs e)
        {
            if (!popup1.IsOpen) popup1.IsOpen = true;
            else popup1.IsOpen = false;
        }

        /// <summary>
        /// Fills the popup with one checkbox per room name on the active view's level. The list's
        /// selection handler is off while items are cleared and added, so rooms is not rebuilt
        /// partway through.
        /// </summary>
        private void popup1_Loaded(object sender, RoutedEventArgs e)
        {
            listBox0.SelectionChanged -= listBox0_SelectionChanged;
            listBox0.Items.Clear();
            // GenLevel is null for views that have no associated level, and they list no rooms.
            Autodesk.Revit.DB.Level level = doc.ActiveView.GenLevel;
            lb01.Content = level?.Name;
            List<string> names=level == null ? new List<string>() : DoRoom.GetLevelRoom(doc, level);
            foreach (var name in names)
            {
                CheckBox cb = new CheckBox()
                {
                    Content = name,
                    ToolTip = DoRoom.RoomToolTip(doc, name)
                };
                cb.Click += cb_Click;
                listBox0.Items.Add(cb);
            }
            listBox0.SelectionChanged += listBox0_SelectionChanged;
        }
        /// <summary>
        /// Clicking a room's checkbox also shows that room in Revit, found again by its displayed
        /// name.
        /// </summary>
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            string name = cb.Content.ToString();
            Room room = DoRoom.GetRoomFromName(doc, name);
            uidoc.ShowElements(room);
        }
        private void popup1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            popup1.IsOpen = false;
        }
        /// <summary>
        /// Sets every room checkbox in the popup to cb04's state.
        /// </summary>
        private void cb04_Click(object sender, RoutedEventArgs e)
        {
            bool check = (bool)cb04.IsChecked;
            foreach (var item in listBox0.Items)
            {
                CheckBox cb = item as CheckBox;
                cb.IsChecked = check;
            }
        }

        /// <summary>
        /// cb01, cb02 and cb03 only store their checked state in HideSubLine, HasDim and
        /// DeleteRoomSpary.
        /// </summary>
        private void cb01_Click(object sender, RoutedEventArgs e)
        {
            HideSubLine = (bool)cb01.IsChecked;
        }
        private void cb02_Click(object sender, RoutedEventArgs e)
        {
            HasDim = (bool)cb02.IsChecked;
        }
        private void cb03_Click(object sender, RoutedEventArgs e)
        {
            DeleteRoomSpary = (bool)cb03.IsChecked;
        }
        private void rb21_Click(object sender, RoutedEventArgs e)
        {

        }

        private void rb22_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
