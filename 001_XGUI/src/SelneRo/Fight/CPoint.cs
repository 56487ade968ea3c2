/*
 * Holds a mutable pair of double x and y values, zero unless passed in.
 */
using UnityEngine;

namespace SelneRo.Fight
{
    public class CPoint
    {
        public double x;
        public double y;

        public CPoint(double _x = 0, double _y = 0)
        {
            x = _x;
            y = _y;
        }
    }
}
