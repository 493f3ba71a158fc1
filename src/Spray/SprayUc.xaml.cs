/*
 * Sprinkler-layout panel whose controls edit the static SelValue settings. The constructor caches
 * the active document, fills the controls from SelValue and reloads the room list whenever a view
 * is activated. The room list has one checkbox per room on the active view's level, and checking
 * or unchecking one adds or removes that room in SelValue.rooms. The rate combo box loads preset
 * spacing values. The radio buttons pick how rooms and height are chosen, and some of them queue
 * work through wpf.MakeRequest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalbeTec.Properties;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

using Gma.UserActivityMonitor;

namespace RalbeTec.Spray
{
    /// <summary>
    /// SprayUc.xaml 的交互逻辑
    /// </summary>
    public partial class SprayUc : UserControl
    {
        public static string Tiltle = "布置喷淋喷头";
        private Document doc;
        private UIDocument uidoc;
        /// <summary>
        /// The owner must set this before rb01 or rb21 is clicked, since those handlers call
        /// wpf.MakeRequest.
        /// </summary>
        public WPF wpf { get; set; }
        public SprayUc(Autodesk.Revit.UI.UIApplication uiApp)
        {
            InitializeComponent();

            uidoc = uiApp.ActiveUIDocument;
            doc = uidoc.Document;
            uiApp.ViewActivated += this.uiApp_ViewActivated;

            image0.Source = GetBitmapImage(RalbeTec.Properties.Resources.M2);
            // The index is set before InitCtrl attaches comboBox0_SelectionChanged, so opening the
            // panel keeps the values already in SelValue instead of loading a preset.
            comboBox0.SelectedIndex = SelValue.rate;
            InitCtrl();

            LoadPupop();
        }

        private void uiApp_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            LoadPupop();
        }
        /// <summary>
        /// Rebuilds the room checkboxes for the active view's level. Any exception, such as a view
        /// without a level, is swallowed and leaves the list empty or part-filled.
        /// </summary>
        private void LoadPupop()
        {
            try
            {
                bool hasRoom = false;
                listBox0.Items.Clear();
                Level level = doc.ActiveView.GenLevel;
                lb01.Content = level.Name;
                List<string> rooms = DoRoom.GetLevelRoom(doc, level);
                foreach (string item in rooms)
                {
                    var cb = new CheckBox()
                    {
                        Content = item,
                        ToolTip = DoRoom.RoomToolTip(doc, item)
                    };
                    cb.Click += this.cb_Click;
                    listBox0.Items.Add(cb);

                    // Rooms already in SelValue.rooms start checked. If none on this level are,
                    // the select-all box cb04 is cleared.
                    if (DoRoom.HaRoom(SelValue.rooms, item))
                    {
                        cb.IsChecked = true;
                        hasRoom = true;
                    }
                }
                if (hasRoom == false) cb04.IsChecked = false;
            }
            catch { }
        }
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            string name = cb.Content.ToString();
            // The room is found by its displayed name and shown in the model before the selection
            // list changes.
            Room room = DoRoom.GetRoomFromName(doc, name);
            uidoc.ShowElements(room);
            bool ischecked = cb.IsChecked.Value;
            bool hasroom = DoRoom.HaRoom(SelValue.rooms, name);
            if (ischecked && !hasroom)
            {
                SelValue.rooms.Add(room);
            }
            else if (!ischecked && hasroom)
            {
                // First cannot fail here, since hasroom has just confirmed a room with this name
                // is in the list.
                Room r = SelValue.rooms.Where(t => t.Name == name).First();
                if (r != null) SelValue.rooms.Remove(r);
            }
        }
        private void InitCtrl()
        {
            tb0.Text = SelValue.b0.ToString();
            tba.Text = SelValue.ba.ToString();
            tbb.Text = SelValue.bb.ToString();
            tbd0.Text = SelValue.bd0.ToString();
            tbd1.Text = SelValue.bd1.ToString();
            tbA.Text = SelValue.bA.ToString();
            tbn.Text = SelValue.bn.ToString();
            // Feet become millimetres by 12 × 25.4 = 304.8, so 8.2021 ft is shown as 2500.
            tb1.Text = (SelValue.height * 12 * 25.4).ToString();
            comboBox0.SelectionChanged += this.comboBox0_SelectionChanged;

            //加载喷头族
            List<string> familyNameList = DoFamily.GetFamilyNameList(doc, SelValue.builtInCategory);
            // With no sprinkler family loaded, setup stops here: the family combos stay empty,
            // their handlers are never attached, and cb01 to cb03 keep their XAML values.
            if (familyNameList.Count <= 0) { MessageBox.Show("没有喷头族，请载入喷头族！"); return; }

            comboBox1.ItemsSource = familyNameList;//加载族名称

            comboBox1.SelectedItem = SelValue.familyName;//加载选中项

            List<string> symbolNameList = DoFamily.GetFamilySymbolNameList(doc, SelValue.builtInCategory, SelValue.familyName);
            comboBox2.ItemsSource = symbolNameList;//加载族符号名称

            comboBox2.SelectedItem = SelValue.familySymbolName;

            // The handlers are attached after the first selections so that setup does not write
            // back into SelValue.
            comboBox1.SelectionChanged += comboBox1_SelectionChanged;
            comboBox2.SelectionChanged += comboBox2_SelectionChanged;

            cb01.IsChecked = SelValue.HideSubLine;
            cb02.IsChecked = SelValue.AddDim;
            cb03.IsChecked = SelValue.DeleteRoomSpary;
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached so that swapping ItemsSource, which clears the selection, cannot set
            // familySymbolName to null before the first symbol is chosen.
            comboBox2.SelectionChanged -= comboBox2_SelectionChanged;
            SelValue.familyName = (string)comboBox1.SelectedItem;//加载选中项

            List<string> symbolNameList = DoFamily.GetFamilySymbolNameList(doc, SelValue.builtInCategory, SelValue.familyName);
            // Choosing a family resets the symbol to its first type; First throws if the family
            // has no types.
            SelValue.familySymbolName = symbolNameList.First();
            comboBox2.ItemsSource = symbolNameList;//加载族符号名称

            comboBox2.SelectedItem = SelValue.familySymbolName;
            comboBox2.SelectionChanged += comboBox2_SelectionChanged;
        }
        private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelValue.familySymbolName = (string)comboBox2.SelectedItem;//加载选中项
        }

        /// <summary>
        /// 图片格式转化
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImage(System.Drawing.Bitmap bitmap)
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
        /// Each rate index loads its own preset. For example, index 2 sets ba 3400, bb 3600, bd1
        /// 1700 and bA 11.5, while b0, bd0 and bn stay as they were. An index outside 0–3 changes
        /// only rate.
        /// </summary>
        private void comboBox0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelValue.rate = comboBox0.SelectedIndex;
            switch (SelValue.rate)
            {
                case 0: SelValue.ba = 4400; SelValue.bb = 4500; SelValue.bd1 = 2200; SelValue.bA = 20; break;
                case 1: SelValue.ba = 3600; SelValue.bb = 4000; SelValue.bd1 = 1800; SelValue.bA = 12.5; break;
                case 2: SelValue.ba = 3400; SelValue.bb = 3600; SelValue.bd1 = 1700; SelValue.bA = 11.5; break;
                case 3: SelValue.ba = 3000; SelValue.bb = 3600; SelValue.bd1 = 1500; SelValue.bA = 9; break;
            }
            tba.Text = SelValue.ba.ToString();
            tbb.Text = SelValue.bb.ToString();
            tbd1.Text = SelValue.bd1.ToString();
            tbA.Text = SelValue.bA.ToString();
        }

        private void tbn_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed characters other than digits, '.' and '-' are blocked. Text such as "1.2.3"
            // can still be typed; TryParse then rejects it and bn keeps its last valid value.
            Regex reg = new Regex(@"[^0-9.-]+");
            e.Handled = reg.IsMatch(e.Text);
        }

        private void tbn_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;
            double value;
            if (double.TryParse(tb.Text, out value)) SelValue.bn = value;
        }
        private void label0_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click on the label toggles popup0.
            if (!popup0.IsOpen)
                popup0.IsOpen = true;
            else
                popup0.IsOpen = false;
        }

        private void popup0_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            popup0.IsOpen = false;
        }


        private void rb01_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the clicked button checked, then acts by name: rb01 queues a room pick, rb02
            // opens the room list, and rb03 also disables the room-offset height option rb12.
            var rb = sender as RadioButton;
            bool ischecked = rb.IsChecked.Value;
            if (!ischecked) rb.IsChecked = true;
            switch (rb.Name)
            {
                case "rb01":
                    popup1.IsOpen = false;
                    rb12.IsEnabled = true;
                    wpf.MakeRequest((int)RequestId.SelectRooms);
                    break;
                case "rb02":
                    popup1.IsOpen = true;
                    rb12.IsEnabled = true;
                    break;
                case "rb03":
                    popup1.IsOpen = false;
                    rb12.IsEnabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replaces SelValue.rooms with the rooms the user picks. Revit throws when the pick is
        /// cancelled, so the list changes only after a completed pick.
        /// </summary>
        private void SelectRooms()
        {
            var allRef = uidoc.Selection.PickObjects(ObjectType.Element, new RoomSelectionFilter(), "选择房间");
            if (allRef != null)
            {
                SelValue.rooms = new List<Room>();
                foreach (var item in allRef)
                {
                    Room room = doc.GetElement(item) as Room;
                    SelValue.rooms.Add(room);
                }
            }
        }

        private void SelectPolgon()
        {
        }

        private void rb11_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var rb = sender as RadioButton;
                switch (rb.Name)
                {
                    case "rb11":
                        SelValue.selHeightWay = SelHeightWay.LevelHeight;
                        // The text is turned from millimetres back into feet. Text that does not
                        // parse throws and is swallowed, leaving height as it was while
                        // selHeightWay is already LevelHeight.
                        SelValue.height = Convert.ToDouble(tb1.Text) / 12 / 25.4;
                        break;
                    case "rb12":
                        SelValue.selHeightWay = SelHeightWay.RoomOffset;
                        break;
                    case "rb13":
                        SelValue.selHeightWay = SelHeightWay.SkePlan;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        private void popup1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            popup1.IsOpen = false;
        }
        private void popup1_Opened(object sender, EventArgs e)
        {
            // Reloading when the popup opens keeps the checkboxes in line with SelValue.rooms.
            if (popup1.IsOpen) LoadPupop();
        }
        private void cb04_Click(object sender, RoutedEventArgs e)
        {
            //全选
            bool ischecked = cb04.IsChecked.Value;
            foreach (var item in listBox0.Items)
            {
                var cb = item as CheckBox;
                // Setting IsChecked in code does not raise Click, so the adding is done in this
                // loop.
                cb.IsChecked = ischecked;
                string name = cb.Content.ToString();
                Room room = DoRoom.GetRoomFromName(doc, name);
                bool hasroom = DoRoom.HaRoom(SelValue.rooms, cb.Content.ToString());
                if (ischecked && !hasroom)
                {
                    SelValue.rooms.Add(room);
                }
            }
            // Unchecking select-all clears the whole list, including rooms picked on other levels.
            if (ischecked == false) SelValue.rooms.Clear();
        }

        private void rb21_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var rb = sender as RadioButton;
                switch (rb.Name)
                {
                    case "rb21":
                        // Only rb21 queues work; rb22 changes nothing here.
                        wpf.MakeRequest((int)RequestId.SelectReferLine);
                        break;
                    case "rb22":
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cb01_Click(object sender, RoutedEventArgs e)
        {
            // cb01 to cb03 each copy their state straight into the matching SelValue flag.
            SelValue.HideSubLine = cb01.IsChecked.Value;
        }

        private void cb02_Click(object sender, RoutedEventArgs e)
        {
            SelValue.AddDim = cb02.IsChecked.Value;
        }

        private void cb03_Click(object sender, RoutedEventArgs e)
        {
            SelValue.DeleteRoomSpary = cb03.IsChecked.Value;
        }

    }
}
