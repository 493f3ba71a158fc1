/*
 * Builds dimensions in a family document through FamilyCreate.NewDimension, each between
 * references taken from reference planes or planar faces. Every overload gathers references into a
 * ReferenceArray, derives a dimension line from the geometry, and creates the dimension inside a
 * SubTransaction. The caller must therefore already have a transaction open on m_document. The
 * three overloads differ only in where the references and the line endpoints come from.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Creation;

namespace Revit.SDK.Samples.WindowWizard.CS
{
    /// <summary>
    /// Class used to create dimensions
    /// </summary>
    class CreateDimension
    {
        Autodesk.Revit.DB.Document m_document; // a document representing a new window family

        Autodesk.Revit.ApplicationServices.Application m_application;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="app">Revit Application</param>
        /// <param name="doc">Revit Document</param>
        public CreateDimension (Autodesk.Revit.ApplicationServices.Application app, Autodesk.Revit.DB.Document doc)
        {
            m_application = app;
            m_document = doc;
        }

        /// <summary>
        /// Add dimensions to the window family document
        /// </summary>
        /// 
        /// <param name="view">The view to contain a dimension</param>
        /// <param name="refPlane1">ReferencePlane1</param>
        /// <param name="refPlane2">ReferencePlane2</param>
        /// <param name="refPlane">ReferencePlane</param>
        /// <returns>a new dimension</returns>
        public Dimension AddDimension(
            Autodesk.Revit.DB.View view,
            ReferencePlane refPlane1,
            ReferencePlane refPlane2,
            ReferencePlane refPlane)
        {
            Dimension newDim;

            XYZ start = new XYZ();
            XYZ end = new XYZ();
            Line line;
            

            Reference reference1, reference2, reference;

            ReferenceArray refArray = new ReferenceArray();

            // 创建线路径
            reference1 = refPlane1.GetReference();

            reference2 = refPlane2.GetReference();

            reference = refPlane.GetReference();

            start = refPlane1.FreeEnd;

            end = refPlane2.FreeEnd;

            // The dimension line runs from the first plane's free end to the second plane's free
            // end. For example, free ends (0,0,0) and (3,0,0) give a 3-foot line along X.
            line = Line.CreateBound(start, end);

            // Either all three references are added or none are.
            if (null != reference1 && null != reference2 && null != reference)
            {
                // Placing the middle plane between the two outer ones gives a chain of two
                // segments along the line.
                refArray.Append(reference1);
                refArray.Append(reference);
                refArray.Append(reference2);
            }

            // A SubTransaction needs an enclosing transaction already started on m_document, and
            // the new dimension is committed within it.
            SubTransaction subScope = new SubTransaction(m_document);
            subScope.Start();  

            newDim = m_document.FamilyCreate.NewDimension(view, line, refArray);

            subScope.Commit();
            return newDim;
        }

        /// <summary>
        /// Add dimensions to the window family document
        /// </summary>
        /// 
        /// <param name="view">The view to contain a dimension</param>
        /// <param name="refPlane">ReferencePlane</param>
        /// <param name="face">a face corresponding to a reference plane</param>
        /// <returns>a new dimension</returns>
        public Dimension AddDimension(
            Autodesk.Revit.DB.View view,
            ReferencePlane refPlane,
            Autodesk.Revit.DB.Face face)
        {
            Dimension newDim;

            XYZ start = new XYZ();
            XYZ end = new XYZ();
            Line line;

            Reference reference1, reference2;

            ReferenceArray refArray = new ReferenceArray();

            //  译：创建维度路径

            reference1 = refPlane.GetReference();
            // Only a planar face supplies both the Reference and the Origin that this overload
            // needs.
            PlanarFace pf = face as PlanarFace;
            reference2 = pf.Reference;

            // Both references must exist, or the array stays empty.
            if ( null != reference1 && null != reference2)
            {
                refArray.Append(reference1);
                refArray.Append(reference2);
            }

            start = refPlane.FreeEnd;
            // The end keeps the start's X and Z and takes Y from the face origin, so the line runs
            // parallel to Y. For example, free end (2,5,0) and face origin (0,1,4) give end
            // (2,1,0), a 4-foot line.
            end = new XYZ(start.X, pf.Origin.Y, start.Z);

            SubTransaction subScope = new SubTransaction(m_document);
            subScope.Start();

            line = Line.CreateBound(start, end);

            newDim = m_document.FamilyCreate.NewDimension(view, line, refArray);

            subScope.Commit();
            return newDim;
        }

        /// <summary>
        /// Add dimensions to the window family document
        /// </summary>
        /// 
        /// <param name="view">the view to a dimension</param>
        /// <param name="face1">face1</param>
        /// <param name="face2">face2</param>
        /// <returns>a new dimension</returns>
        public Dimension AddDimension(
            Autodesk.Revit.DB.View view,
            Autodesk.Revit.DB.Face face1,
            Autodesk.Revit.DB.Face face2)
        {
            Dimension newDim;

            Autodesk.Revit.DB.XYZ start = new Autodesk.Revit.DB.XYZ();
            Autodesk.Revit.DB.XYZ end = new Autodesk.Revit.DB.XYZ();
            Autodesk.Revit.DB.Line line;

            Autodesk.Revit.DB.Reference reference1;
            Autodesk.Revit.DB.Reference reference2;

            Autodesk.Revit.DB.ReferenceArray refArray = new ReferenceArray();

            // 创建线路径
            Autodesk.Revit.DB.PlanarFace pf1 = face1 as Autodesk.Revit.DB.PlanarFace;
            reference1 = pf1.Reference;
            Autodesk.Revit.DB.PlanarFace pf2 = face2 as Autodesk.Revit.DB.PlanarFace;
            reference2 = pf2.Reference;

            if (null != reference1 && null != reference2)
            {
                refArray.Append(reference1);
                refArray.Append(reference2);
            }


            // The line starts at face1's origin, and its end copies that X and Z while taking Y
            // from face2's origin, so the dimension measures along Y. For example, origins (1,0,3)
            // and (6,2,9) give a line from (1,0,3) to (1,2,3).
            start = pf1.Origin;
            end = new XYZ(start.X, pf2.Origin.Y, start.Z);
            SubTransaction subScope = new SubTransaction(m_document);
            subScope.Start();
            line = Autodesk.Revit.DB.Line.CreateBound(start, end);
            newDim = m_document.FamilyCreate.NewDimension(view, line, refArray);

            subScope.Commit();
            return newDim;
        }
    }
}
