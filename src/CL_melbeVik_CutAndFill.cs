/*
 * Builds a two-point cross-section line between two 3D polylines. A direction line through a
 * reference point, turned 100 gon from the view direction, is intersected with the segments of
 * each polyline, and each hit gets a Z value interpolated along its segment. The method returns
 * false unless both polylines are hit; otherwise clNewPoly holds the hit on the first polyline,
 * then the hit on the second.
 */
using aldenor.GEO;

namespace aldenor.DGM
{
    public class CL_melbeVik_CutAndFill
    {
        public static bool Create_PolyOfCutView(
            PolyLine3D _clPoly1, PolyLine3D _clPoly2, double dAufAbtrag, double dDirectionOfView, Point3D clRefPoint,
            ref PolyLine3D clNewPoly)
        {
            Point3D clDirectionPoint1 = new Point3D(clRefPoint);
            Point3D clDirectionPoint2 = new Point3D(clRefPoint);
            Point3D clRes = new Point3D(clRefPoint);
            Point3D clRes2 = new Point3D(clRefPoint);
            aldenor.TG.LINE_2D clLine1 = new aldenor.TG.LINE_2D();
            aldenor.TG.LINE_2D clPuffer = new aldenor.TG.LINE_2D();
            int nError = 0;
            bool res = false;
            // Adding 100 gon turns the view direction by a quarter turn, and values above 400 wrap
            // back into range; for example, 350 becomes 450 and then 50.
            double dDir = dDirectionOfView + 100f;
            if (dDir > 400f)
                dDir -= 400.0f;
            // The two direction points lie 100 units on either side of the reference point, since
            // dDir - 200 is the opposite bearing, so clLine1 passes through clRefPoint.
            clDirectionPoint1.AddOffset2D_RiWklGon(dDir - 200.0, 100.0);
            clDirectionPoint2.AddOffset2D_RiWklGon(dDir, 100.0);
            clLine1.p1.Set(clDirectionPoint1);
            clLine1.p2.Set(clDirectionPoint2);

            // The loop does not stop at a hit, so the Z computed for the last segment that is hit
            // is the one that remains.
            for (int i = 0; i < _clPoly1.Count - 1; i++)
            {
                clPuffer.p1.Set(_clPoly1[i]);
                clPuffer.p2.Set(_clPoly1[i + 1]);
                if (aldenor.TG.CLgtcTG.intersect_ls_where(clLine1, clPuffer, clRes, ref nError))
                {
                    if (nError == 0)
                    {
                        res = true;
                        double dDif = _clPoly1[i + 1].X - _clPoly1[i].X;
                        double dDif2 = clRes.X - _clPoly1[i].X;
                        // A segment with no X extent uses Y for the ratio instead, so the division
                        // is not by a zero X difference.
                        if (dDif == 0)
                        {
                            dDif = _clPoly1[i + 1].Y - _clPoly1[i].Y;
                            dDif2 = clRes.Y - _clPoly1[i].Y;
                        }
                        double dDif1Raise = _clPoly1[i + 1].Z - _clPoly1[i].Z;
                        // Z is linear along the segment: for X from 0 to 10, Z from 100 to 110 and
                        // a hit at X=4, Z = 100 + 4*10/10 = 104.
                        clRes.Z = _clPoly1[i].Z + (dDif2 * dDif1Raise) / dDif;
                    }
                }
            } // for i ; clPoly1

            if (!res)
                return false;

            // res is reset so that the second polyline must produce its own hit.
            res = false;
            for (int i = 0; i < _clPoly2.Count - 1; i++)
            {
                clPuffer.p1.Set(_clPoly2[i]);
                clPuffer.p2.Set(_clPoly2[i + 1]);
                if (aldenor.TG.CLgtcTG.intersect_ls_where(clLine1, clPuffer, clRes2, ref nError))
                {
                    if (nError == 0)
                    {
                        res = true;
                        double dDif = _clPoly2[i + 1].X - _clPoly2[i].X;
                        double dDif2 = clRes2.X - _clPoly2[i].X;
                        if (dDif == 0)
                        {
                            dDif = _clPoly2[i + 1].Y - _clPoly2[i].Y;
                            dDif2 = clRes2.Y - _clPoly2[i].Y;
                        }
                        double dDif1Raise = _clPoly2[i + 1].Z - _clPoly2[i].Z;
                        clRes2.Z = _clPoly2[i].Z + (dDif2 * dDif1Raise) / dDif;
                    }
                }
            } // for i ; clPoly2

            if (!res)
                return false;
            clNewPoly = new PolyLine3D { clRes, clRes2 };
            return true;
        }
    }
}
