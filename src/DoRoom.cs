/*
 * Looks up rooms in a Revit document by level or by name. GetLevelRoom and GetRoomFromName both
 * collect the Rooms category. RoomToolTip builds on GetRoomFromName to format a room's name and
 * number, and HaRoom checks an already gathered list for a name.
 */
namespace RalbeTec
{
    using System.Collections.Generic;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using Autodesk.Revit.DB.IFC;
    using Autodesk.Revit.DB.Lighting;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.Exceptions;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using System.Windows.Forms;
    using System.Windows;

    public class DoRoom
    {
        public static List<string> GetLevelRoom(Document document, Level level)
        {
            List<string> listRoom = new List<string>();
            FilteredElementCollector collector = new FilteredElementCollector(document);
            ElementFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Rooms);
            foreach (var element in collector.WherePasses(filter))
            {
                Room room = element as Room;
                // Rooms without a location, such as unplaced ones, are skipped; only names are
                // returned, so rooms sharing a name appear more than once.
                if (room != null && room.Location != null && room.LevelId == level.Id)
                    listRoom.Add(room.Name);
            }
            return listRoom;
        }


        public static bool HaRoom(List<Room> listRoom, string name)
        {
            bool b = false;
            foreach (var item in listRoom)
            {
                // The comparison is exact and case-sensitive; the method returns true on the first
                // match and false for an empty list.
                if (item.Name == name)
                {
                    b = true;
                    break;
                }

            }
            return b;
        }

        public static Room GetRoomFromName(Document document, string roomName)
        {
            Room room = null;
            FilteredElementCollector collector = new FilteredElementCollector(document);
            ElementFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Rooms);
            collector.WherePasses(filter);
            foreach (var item in collector.ToElements())
            {
                Room r = item as Room;
                // The first room in collector order with this name is returned, and null when no
                // room matches.
                if (r.Name == roomName)
                {
                    room =r;
                    break;
                }

            }

            return room;
        }
        public static string RoomToolTip(Document document, string roomName)
        {
            Room room = GetRoomFromName(document, roomName);
            Parameter parameter = room.get_Parameter(BuiltInParameter.ROOM_NAME);
            Parameter par = room.get_Parameter(BuiltInParameter.ROOM_NUMBER);
            // The result has two lines: the ROOM_NAME value after the name label, a newline, then
            // the ROOM_NUMBER value after the number label.
            return "名称:"+parameter.AsString()+"\n" +"编号:"+ par.AsString();

        }
    }
}
