/*
 * Provides static vector and line geometry helpers over Revit XYZ points: products, distances,
 * projections, intersections and side tests. The higher tests are composed from the small
 * primitives subt, xmult, dmult and vlen. Most tests come in pairs, taking either a Revit Line,
 * whose two end points are read, or the end points directly. Every near-zero decision compares
 * against the shared eps field.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Creation;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Windows;
using Autodesk.Revit.DB.Lighting;

namespace RalbeTec
{
    public class GeoMath
    {

        /// <summary>
        /// This field is public and mutable, and the same absolute tolerance is used for lengths,
        /// products and squared quantities alike, so changing it shifts every test at once.
        /// </summary>
        public static double eps = 1e-8;
        public static bool zero(double x)
        //判参数x是否是0
        {
            return (((x) > 0 ? x : -(x)) < eps);
        }


        public static XYZ xmult(XYZ u, XYZ v)
        //返回叉乘结果
        {

            double x0 = u.Y * v.Z - v.Y * u.Z;
            double y0 = u.Z * v.X - u.X * v.Z;
            double z0 = u.X * v.Y - u.Y * v.X;

            return new XYZ(x0, y0, z0);
        }


        public static double dmult(XYZ u, XYZ v)
        //返回点乘结果
        {

            return u.X * v.X + u.Y * v.Y + u.Z * v.Z;
        }


        public static XYZ subt(XYZ u, XYZ v)
        //返回减法结果
        {
            double x0 = u.X - v.X;
            double y0 = u.Y - v.Y;
            double z0 = u.Z - v.Z;

            return new XYZ(x0, y0, z0);
        }


        public static XYZ pvec(Plane s)
        //返回平面法线
        {
            // XVec and YVec are the plane's axes, so their cross product is its normal.
            return xmult(s.XVec, s.YVec);
        }


        /// <summary>
        /// The three arguments are treated as points: the cross product of two edge vectors gives
        /// the normal of the plane through them, with a length of twice the triangle's area.
        /// </summary>
        public static XYZ pvec(XYZ XVec, XYZ YVec, XYZ Origin)
        //返回平面法线
        {
            return xmult(subt(XVec, YVec), subt(YVec, Origin));
        }


        public static double distance(XYZ p1, XYZ p2)
        //返回两点距离
        {
            return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y) + (p1.Z - p2.Z) * (p1.Z - p2.Z));
        }


        public static double vlen(XYZ p)
        //返回向量长度
        {
            return Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z);
        }


        public static bool dots_inline(XYZ p1, XYZ p2, XYZ p3)
        //判三点是否共线
        {
            return vlen(xmult(subt(p1, p2), subt(p2, p3))) < eps;
        }


        public static bool dots_onplane(XYZ a, XYZ b, XYZ c, XYZ d)
        //判四点是否共面
        {
            // The four points are coplanar when d minus a has no component along the normal of
            // plane abc.
            return zero(dmult(pvec(a, b, c), subt(d, a)));
        }


        public static bool dot_online(XYZ p, Line l)
        //判断点是否在线段上,包括端点
        {
            XYZ u = l.GetEndPoint(0);
            XYZ v = l.GetEndPoint(1);
            // First requires p to be collinear with the end points; then, on each axis, the
            // product of the offsets to each end must be below eps, which puts p between them. For
            // u (0,0,0) and v (2,0,0), p (1,0,0) gives products -1, 0 and 0 and passes, while p
            // (3,0,0) gives 3 and fails.
            return zero(vlen(xmult(subt(p, u), subt(p, v))))
                && (((u.X - p.X) * (v.X - p.X) < eps) && ((u.Y - p.Y) * (v.Y - p.Y) < eps) && ((u.Z - p.Z) * (v.Z - p.Z) < eps));
        }


        public static bool dot_online(XYZ p, XYZ l1, XYZ l2)
        //判断点是否在线段上,包括端点
        {
            return zero(vlen(xmult(subt(p, l1), subt(p, l2))))//在同一直线上
                && (((l1.X - p.X) * (l2.X - p.X) < eps) && ((l1.Y - p.Y) * (l2.Y - p.Y) < eps) && ((l1.Z - p.Z) * (l2.Z - p.Z) < eps));
        }


        public static bool parallel(Line u, Line v)
        //判线段是否平行
        {
            XYZ v1 = u.GetEndPoint(0);
            XYZ v2 = u.GetEndPoint(1);
            XYZ v3 = v.GetEndPoint(0);
            XYZ v4 = v.GetEndPoint(1);
            return vlen(xmult(subt(v1, v2), subt(v3, v4))) < eps;
        }


        public static bool parallel(XYZ u1, XYZ u2, XYZ v1, XYZ v2)
        //判线段是否平行
        {
            return (vlen(xmult(subt(u1, u2), subt(v1, v2))) < eps);
        }


        public static XYZ intersection(Line u, Line v)
        //返回两线段的交点
        {
            XYZ u1 = u.GetEndPoint(0);
            XYZ u2 = u.GetEndPoint(1);
            XYZ v3 = v.GetEndPoint(0);
            XYZ v4 = v.GetEndPoint(1);
            double area_123;
            double t;

            area_123 = (u1.X - v3.X) * (v3.Y - v4.Y) - (u1.Y - v3.Y) * (v3.X - v4.X);

            // Solves for t using only X and Y, treating both as infinite lines in plan, then
            // interpolates all three coordinates along u, so Z comes from u. For u (0,0)-(2,0) and
            // v (1,-1)-(1,1): area 2, denominator 4, t 0.5, result (1,0). Lines parallel in plan
            // give a zero denominator.
            t = area_123 / ((u1.X - u2.X) * (v3.Y - v4.Y) - (u1.Y - u2.Y) * (v3.X - v4.X));
            double x = u1.X + (u2.X - u1.X) * t;
            double y = u1.Y + (u2.Y - u1.Y) * t;
            double z = u1.Z + (u2.Z - u1.Z) * t;
            return new XYZ(x, y, z);
        }


        public static XYZ intersection(XYZ u1, XYZ u2, XYZ v1, XYZ v2)
        //返回两线段的交点
        {
            double area_123;
            double t;

            area_123 = (u1.X - v1.X) * (v1.Y - v2.Y) - (u1.Y - v1.Y) * (v1.X - v2.X);

            t = area_123 / ((u1.X - u2.X) * (v1.Y - v2.Y) - (u1.Y - u2.Y) * (v1.X - v2.X));
            double x = u1.X + (u2.X - u1.X) * t;
            double y = u1.Y + (u2.Y - u1.Y) * t;
            double z = u1.Z + (u2.Z - u1.Z) * t;

            return new XYZ(x, y, z);

        }


        public static XYZ dot_line_foot(XYZ p, Line l)
        //求点到线段的垂足
        {
            XYZ u = l.GetEndPoint(0);
            XYZ v = l.GetEndPoint(1);
            double dx = u.X - v.X;
            double dy = u.Y - v.Y;
            double dz = u.Z - v.Z;
            double dx1 = p.X - u.X;
            double dy1 = p.Y - u.Y;
            double dz1 = p.Z - u.Z;
            // t projects p minus u onto the direction u minus v, divided by that direction's
            // squared length, and is not clamped, so the foot may lie beyond either end. For u
            // (0,0,0), v (2,0,0) and p (1,1,0), t is -0.5 and the foot is (1,0,0).
            double t = (dx1 * dx + dy1 * dy + dz1 * dz) / (dx * dx + dy * dy + dz * dz);

            XYZ p3 = new XYZ(u.X + t * dx, u.Y + t * dy, u.Z + t * dz);
            return p3;
        }


        public static XYZ linetopd(XYZ u1, XYZ u2, double d)
        {
            // t is the fraction of the segment that d covers, so the point lies at distance d from
            // u1 toward u2; u1 (0,0,0), u2 (4,0,0) and d 1 give (1,0,0). Coincident end points
            // divide by zero.
            double t = d / distance(u1, u2);
            double x = u1.X + (u2.X - u1.X) * t;
            double y = u1.Y + (u2.Y - u1.Y) * t;
            double z = u1.Z + (u2.Z - u1.Z) * t;
            return new XYZ(x, y, z);
        }

        public static XYZ linetopdN(XYZ p, XYZ n, double d)
        {
            double x = p.X;
            double y = p.Y;
            double z = p.Z;
            double nx = n.X;
            double ny = n.Y;
            double nz = n.Z;
            // Scales n to length |d|; the square root drops the sign of d, so the point always
            // moves along n. For n (0,0,2) and d 3 the factor is 1.5 and the offset is (0,0,3).
            double curve_length = Math.Sqrt((d * d) / (nx * nx + ny * ny + nz * nz));
            return new XYZ((nx * curve_length) + x, (ny * curve_length) + y, (nz * curve_length) + z);
        }
        
        public static double ptoline(XYZ p, Line l)
        //求点P到直线AB的距离
        {
            XYZ u1 = l.GetEndPoint(0);
            XYZ u2 = l.GetEndPoint(1);
            // The cross product's length is the parallelogram area, and dividing it by the base
            // length gives the height, which is the distance to the infinite line.
            return vlen(xmult(subt(p, u1), subt(u2, u1))) / distance(u1, u2);
        }


        public static double ptoline(XYZ p, XYZ line1, XYZ line2)
        //求点P到直线AB的距离
        {
            return vlen(xmult(subt(p, line1), subt(line2, line1))) / distance(line1, line2);
        }


        public static double ptoplane(XYZ p, Plane s)
        //求点到平面距离
        {
            // Origin is the point on the plane.
            return Math.Abs(dmult(pvec(s), subt(p, s.Origin))) / vlen(pvec(s));
        }


        public static double ptoplane(XYZ p, XYZ plane1, XYZ plane2, XYZ plane3)
        //求点到平面距离
        {
            return Math.Abs(dmult(pvec(plane1, plane2, plane3), subt(p, plane1))) / vlen(pvec(plane1, plane2, plane3));
        }

        public static double linetoline(Line u, Line v)
        //求直线到直线距离
        {
            XYZ u1 = u.GetEndPoint(0);
            XYZ u2 = u.GetEndPoint(1);
            XYZ v1 = v.GetEndPoint(0);
            XYZ v2 = v.GetEndPoint(1);
            XYZ tmp = xmult(subt(u1, u2), subt(v1, v2));
            // Projects the vector between the lines onto their common normal; parallel lines make
            // tmp zero and so the divisor zero.
            return Math.Abs(dmult(subt(u1, v1), tmp)) / vlen(tmp);
        }

        public static double linetoline(XYZ u1, XYZ u2, XYZ v1, XYZ v2)
        //求直线到直线距离
        {
            XYZ tmp = xmult(subt(u1, u2), subt(v1, v2));
            return Math.Abs(dmult(subt(u1, v1), tmp)) / vlen(tmp);
        }


        public static bool same_side(XYZ p1, XYZ p2, Line l)
        //判断点p1和p2是否在l的同侧.
        {
            XYZ u1 = l.GetEndPoint(0);
            XYZ u2 = l.GetEndPoint(1);
            // Compares the normals of the planes through the line and each point, where a positive
            // dot product means the same side. A point on the line gives zero, so it counts as
            // neither the same side nor the opposite side.
            return (dmult(xmult(subt(u1, u2), subt(p1, u2)), xmult(subt(u1, u2), subt(p2, u2))) > eps);
        }

        public static bool same_side(XYZ p1, XYZ p2, XYZ l1, XYZ l2)
        //判断点p1和p2是否在l的同侧.
        {
            return (dmult(xmult(subt(l1, l2), subt(p1, l2)), xmult(subt(l1, l2), subt(p2, l2))) > eps);
        }


        public static bool opposite_side(XYZ p1, XYZ p2, Line l)
        //判断点p1和p2是否在l的两侧
        {
            XYZ u1 = l.GetEndPoint(0);
            XYZ u2 = l.GetEndPoint(1);
            return dmult(xmult(subt(u1, u2), subt(p1, u2)), xmult(subt(u1, u2), subt(p2, u2))) < -eps;
        }


        public static bool opposite_side(XYZ p1, XYZ p2, XYZ l1, XYZ l2)
        //判断点p1和p2是否在l的两侧
        {
            return dmult(xmult(subt(l1, l2), subt(p1, l2)), xmult(subt(l1, l2), subt(p2, l2))) < -eps;
        }

    }
}
