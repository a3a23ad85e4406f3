using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 平面图形学
/// </summary>
public class Graphics2D
{
	/// <summary>
	/// 无变换
	/// </summary>
	public const int TRANSFORM_NONE = 0;
	/// <summary>
	/// 水平镜像旋转180度
	/// </summary>
	public const int TRANSFORM_HORIZONTAL_MIRROR_ROTATE_180 = 1;
	/// <summary>
	/// 水平镜像
	/// </summary>
	public const int TRANSFORM_HORIZONTAL_MIRROR = 2;
	/// <summary>
	/// 旋转180度
	/// </summary>
	public const int TRANSFORM_ROTATE_180 = 3;
	/// <summary>
	/// 水平镜像旋转270度
	/// </summary>
	public const int TRANSFORM_HORIZONTAL_MIRROR_ROTATE_270 = 4;
	/// <summary>
	/// 顺时针转90度
	/// </summary>
	public const int TRANSFORM_ROTATE_90 = 5;
	/// <summary>
	/// 顺时针转270度
	/// </summary>
	public const int TRANSFORM_ROTATE_270 = 6;
	/// <summary>
	/// 水平镜像再顺时针转90度
	/// </summary>
	public const int TRANSFORM_HORIZONTAL_MIRROR_ROTATE_90 = 7;


	/// <summary>
	/// 点是否在矩形内
	/// </summary>
	/// <returns><c>true</c>, if rect was inside, <c>false</c> otherwise.</returns>
	/// <param name="px">Px.</param>
	/// <param name="py">Py.</param>
	/// <param name="rx1">Rx1.</param>
	/// <param name="ry1">Ry1.</param>
	/// <param name="rx2">Rx2.</param>
	/// <param name="ry2">Ry2.</param>
	public static bool insideRect( int px, int py, int rx1, int ry1, int rx2, int ry2 ) {
		// Bounds are inclusive on all four sides, and the test assumes rx1 <= rx2 and ry1 <= ry2;
		// with swapped corners no point passes.
		if( px < rx1 || px > rx2 || py < ry1 || py > ry2 ) {
			return false;
		} else {
			return true;
		}

	}
	

	/// <summary>
	/// 矩形是否相交(适用于轴对齐矩形)
	/// </summary>
	/// <param name="r1x1">R1x1.</param>
	/// <param name="r1y1">R1y1.</param>
	/// <param name="r1x2">R1x2.</param>
	/// <param name="r1y2">R1y2.</param>
	/// <param name="r2x1">R2x1.</param>
	/// <param name="r2y1">R2y1.</param>
	/// <param name="r2x2">R2x2.</param>
	/// <param name="r2y2">R2y2.</param>
	public static bool intersectRect( int r1x1, int r1y1, int r1x2, int r1y2, int r2x1, int r2y1, int r2x2, int r2y2 ) {
		// Edges that only touch do not count as overlap; for example, [0,10] and [10,20] on x give
		// false.
		return !(r2x1 >= r1x2 || r2y1 >= r1y2 || r2x2 <= r1x1 || r2y2 <= r1y1);
	}

	/// <summary>
	/// 点是否在圆内, (不包括边界)
	/// </summary>
	/// <param name="px">Px.</param>
	/// <param name="py">Py.</param>
	/// <param name="x0">圆心x坐标.</param>
	/// <param name="y0">圆心y坐标.</param>
	/// <param name="r">半径.</param>
	public static bool insideRound( int px, int py, int x0, int y0, int r ) {
		int dx = ( px - x0 );
		int dy = ( py - y0 );
		// The comparison is strict, so points on the circle are outside. r*r and the squared
		// deltas overflow int once they pass about 46340.
		return dx*dx + dy*dy < r*r;
	}


	/// <summary>
	/// 判断三点的位置关系, 顺时针得1, 实际与逆时针得- 1,中间为0, p1 p2 构成的直线方向逆时针转
	/// </summary>
	/// <param name="p1_x">P1_x.</param>
	/// <param name="p1_y">P1_y.</param>
	/// <param name="p2_x">P2_x.</param>
	/// <param name="p2_y">P2_y.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static float leftRightMeasure( float p1_x, float p1_y, float p2_x, float p2_y, float x, float y ) {
		// This is the cross product of p1->p2 and p1->point with its sign reduced to -1, 0 or 1.
		// For (0,0)->(1,0) and point (0,1), c = 1*1 - 0*0 = 1.
		float c = ( y - p1_y ) * ( p2_x - p1_x ) - ( p2_y - p1_y ) * ( x - p1_x );
		if( c < 0 ) {
			return -1;
		} else if( c == 0 ) {
			return 0;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// 两点的距离
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="x1">X1.</param>
	/// <param name="y1">Y1.</param>
	/// <param name="x2">X2.</param>
	/// <param name="y2">Y2.</param>
	public static int distance( int x1, int y1, int x2, int y2 ) {
		int dx = x1 - x2;
		int dy = y1 - y2;
		if (dx == 0) {
			return dy > 0 ? dy : -dy;
		}
		if (dy == 0) {
			return dx > 0 ? dx : -dx;
		}
		// dx*dx + dy*dy overflows int when either delta passes about 46340.
		return (int)Mathf.Sqrt(dx * dx + dy * dy);
	}

	/// <summary>
	/// 两点的距离
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="x1">X1.</param>
	/// <param name="y1">Y1.</param>
	/// <param name="x2">X2.</param>
	/// <param name="y2">Y2.</param>
	public static float distance( float x1, float y1, float x2, float y2 ) {
		float dx = x1 - x2;
		float dy = y1 - y2;
		if (dx == 0) {
			return dy > 0 ? dy : -dy;
		}
		if (dy == 0) {
			return dx > 0 ? dx : -dx;
		}
		return Mathf.Sqrt(dx * dx + dy * dy);
	}

	/// <summary>
	/// 开平方
	/// </summary>
	/// <returns>The sqrt.</returns>
	/// <param name="x">The x coordinate.</param>
	public static long sqrt(long x) {
		long result = 0;
		// This is bit-by-bit integer square root, starting from the highest even power of four
		// that fits in a long. The result is floor(sqrt(x)), for example sqrt(10) = 3. Negative x
		// returns 0.
		long bit = (long)1 << 62;  
		while (bit > 0) { 
			if (x >= result + bit) { 
				x -= result + bit;
				result = (result >> 1) + bit ;
			} else {
				result = result>>1;
			}
			bit >>= 2; 
		} 
		return result; 
	}

	/// <summary>
	/// 开平方
	/// </summary>
	/// <returns>The sqrt.</returns>
	/// <param name="x">The x coordinate.</param>
	public static float sqrt(float x) {
		long result = 0;
		long bit = (long)1 << 62;  
		while (bit > 0) { 
			// x stays a float while result and bit are long, so each comparison and subtraction
			// happens in float precision. Only the whole-number part of the root is produced.
			if (x >= result + bit) { 
				x -= result + bit;
				result = (result >> 1) + bit ;
			} else {
				result = result>>1;
			}
			bit >>= 2; 
		} 
		return result; 
	}


	/// <summary>
	/// 判断点是否在凸多边形内
	/// </summary>
	/// <returns><c>true</c>, if in convex polygon was pointed, <c>false</c> otherwise.</returns>
	/// <param name="polyX">Poly x.</param>
	/// <param name="polyY">Poly y.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="includingEdge">If set to <c>true</c> result includes edge.</param>
	public static bool isPointInConvexPolygon( short[] polyX, short[] polyY, int x, int y, bool includingEdge ) {
		// An edge test below inc rejects the point. inc = 1 demands a strictly positive side for
		// every edge, which excludes points on an edge. inc = 0 accepts collinear points as well.
		int inc = 1;
		if( includingEdge ) {
			inc = 0;
		}
		int k = 0;
		for( int i=0; i<polyX.Length; i++ ) {
			k = i + 1;
			if( k >= polyX.Length ) {
				k = 0;
			}
			// Every edge must put the point on the same positive side, so the vertex order decides
			// which winding counts as inside.
			if( leftRightMeasure( polyX[i], polyY[i], polyX[k], polyY[k], x, y ) < inc ) {
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// 三点的位置关系, 跟flash不同
	/// </summary>
	/// <returns>The right measure.</returns>
	/// <param name="p1_x">P1_x.</param>
	/// <param name="p1_y">P1_y.</param>
	/// <param name="p2_x">P2_x.</param>
	/// <param name="p2_y">P2_y.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static short leftRightMeasure( short p1_x, short p1_y, short p2_x, short p2_y, short x, short y ) {
		// Short coordinates are promoted to int, so differences up to 65535 multiply safely, but
		// the full product can still overflow int at extreme values.
		int c = ( y - p1_y ) * ( p2_x - p1_x ) - ( p2_y - p1_y ) * ( x - p1_x );
		if( c < 0 ) {
			return -1;
		} else if( c == 0 ) {
			return 0;
		} else {
			return 1;
		}
	}
	
	/// <summary>
	/// 判断点是否在任意多边形内
	/// </summary>
	/// <returns><c>true</c>, if point was in polygon, <c>false</c> otherwise.</returns>
	/// <param name="polyX">Poly x.</param>
	/// <param name="polyY">Poly y.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static bool isPointInPolygon( float[]  polyX, float[] polyY, float x, float y ) {
		int j = 0;
		int count = 0;
		for(int i=0;i<polyX.Length;i++){
			j = i + 1;
			if(j==polyX.Length){
				j = 0;
			}
			// Edges lying wholly above y or outside x are skipped; the test ray runs vertically
			// from y = 0 up to the point. The Max(...) < 0 check compares against 0, not against
			// y.
			if( Mathf.Min(polyY[i], polyY[j] )> y || Mathf.Max( polyY[i], polyY[j] ) < 0 || 
			    Mathf.Min( polyX[i], polyX[j] ) > x || Mathf.Max( polyX[i], polyX[j] ) < x ) {
				continue;
			}
			// A vertex exactly on the ray's x counts as lying right of it, so an edge crosses there only
			// when its other end is left of x, and only when that vertex is not above the point. A
			// vertex the ray passes through is counted once; one the boundary only touches, 0 or 2 times.
			if(polyX[i]==x){
				if(polyX[j]<x && polyY[i]<=y){
					count++;
				}
				continue;
			}
			if(polyX[j]==x){
				if(polyX[i]<x && polyY[j]<=y){
					count++;
				}
				continue;
			}
			// A precision of 1 lets the intersection test accept near-miss endpoints within one
			// unit.
			if( intersectLine(polyX[i], polyY[i], polyX[j], polyY[j], x, 0, x, y, 1f ) != null ) {
				count++;
			}
		}
		// An odd crossing count means the point is inside (even-odd rule).
		if((count & 1) == 1){
			return true;
		} else {
			return false;
		}
	}

	
	/// <summary>
	/// 根据已知的两点，第三点求垂线的交点
	/// </summary>
	/// <returns>The orthogonal line.</returns>
	/// <param name="p1x">P1x.</param>
	/// <param name="p1y">P1y.</param>
	/// <param name="p2x">P2x.</param>
	/// <param name="p2y">P2y.</param>
	/// <param name="p3x">P3x.</param>
	/// <param name="p3y">P3y.</param>
	public static short[] orthogonalLine( short p1x, short p1y, short p2x, short p2y, short p3x, short p3y ){
		if( p1x == p2x ) {
			return new short[]{ p1x, p3y };
		}
		if( p1y == p2y ) {
			return new short[]{ p3x, p1y };
		}
		// a is the squared length of p1p2. Because both axis-aligned cases returned earlier, a is
		// never zero here.
		int a = ((p2y-p1y)*(p2y-p1y)+(p2x-p1x)*(p2x-p1x));
		// The terms are widened to long before multiplying to avoid int overflow.
		int footY = (int)((1L * (p2y-p1y)*(p2y-p1y)*p3y + 1L * (p2y-p1y)*(p2x-p1x)*(p3x-p1x) + 1L * (p2x-p1x)*(p2x-p1x)*p1y)/a);
		int footX = (int)((1L * (p2y-p1y)*(p2y-p1y)*p1x + 1L * (p2y-p1y)*(p2x-p1x)*(p3y-p1y) + 1L * (p2x-p1x)*(p2x-p1x)*p3x )/a);
		return new short[]{ (short)footX, (short)footY };
	}
	
	/// <summary>
	/// 两线段的交点, 如不相交返回null
	/// </summary>
	/// <returns>坐标, 如果没找到返回null</returns>
	/// <param name="p1x">线段p1：p1x</param>
	/// <param name="p1y">线段p1：p1y</param>
	/// <param name="p2x">线段p2：p2x</param>
	/// <param name="p2y">线段p2：p2y</param>
	/// <param name="q1x">线段q1：q1x</param>
	/// <param name="q1y">线段q1：q1y</param>
	/// <param name="q2x">线段q2：q2x</param>
	/// <param name="q2y">线段q2：q2y</param>
	/// <param name="precision">计算精度</param>
	public static float[] intersectLine( float p1x, float p1y, float p2x, float p2y, float q1x, float q1y, float q2x, float q2y, float precision )
	{
		// These eight tests reject early when segment q lies wholly beyond p's bounding box on one
		// side, widened by precision.
		if(p1x <= p2x && q1x < p1x- precision && q2x < p1x- precision){
			return null;
		}
		if(p1x <= p2x && q1x > p2x+ precision && q2x > p2x+ precision){
			return null;
		}
		if(p1x >= p2x && q1x > p1x+ precision && q2x > p1x+ precision){
			return null;
		}
		if(p1x >= p2x && q1x < p2x-precision && q2x < p2x-precision){
			return null;
		}
		if(p1y <= p2y && q1y < p1y-precision && q2y < p1y-precision){
			return null;
		}
		if(p1y <= p2y && q1y > p2y+precision && q2y > p2y+precision){
			return null;
		}
		if(p1y >= p2y && q1y > p1y+precision && q2y > p1y+precision){
			return null;
		}
		if(p1y >= p2y && q1y < p2y-precision && q2y < p2y-precision){
			return null;
		}

		float pdy = p2y - p1y;
		float pdx = p2x - p1x;
		float qdy = q2y - q1y;
		float qdx = q2x - q1x;
		float D = pdy * qdx - qdy * pdx;
		float D2 = pdy * qdy + pdx * qdx;		
		// A zero D means the lines are parallel. A |D| smaller than 1/100 of the dot product D2
		// means the angle between them is under about 0.6 degrees, and that is also treated as no
		// intersection.
		if( D == 0 || Mathf.Abs(D) * 100 < Mathf.Abs(D2)){
			return null;
		}
		float pqx = ( pdy*qdx*p1x - qdy*pdx*q1x - pdx*qdx*p1y + pdx*qdx*q1y ) / D;
		float pqy = (pdx*qdy * p1y - qdx*pdy*q1y + pdy*qdy*q1x - pdy*qdy*p1x) / (-D);
		// A product of the x offsets to the two ends is negative when pqx lies strictly between
		// them and zero at an end. A positive value means pqx falls outside that segment's x
		// range.
		float x1 = (pqx - p1x) * (pqx - p2x);
		float x2 =  (pqx - q1x) * (pqx - q2x);
		if( x1 > 0 || x2 > 0 ) { 
			// When the crossing falls outside one segment's x range, it is still accepted if it
			// lies within precision (Manhattan distance) of an endpoint of the other segment and
			// inside the first segment's range.
			if((Mathf.Abs(pqx - q1x) + Mathf.Abs(pqy - q1y)) <= precision || 
			   (Mathf.Abs(pqx - q2x) + Mathf.Abs(pqy - q2y)) <= precision ) {
				if( x1 < 0) {
					return new float[]{pqx, pqy}; 
				} else if( x1 == 0 && (pqy - p1y) * (pqy - p2y) <= 0) {
					return new float[]{pqx, pqy}; 
				}
			}
			if((Mathf.Abs(pqx - p1x) + Mathf.Abs(pqy - p1y)) <= precision || 
			   (Mathf.Abs(pqx - p2x) + Mathf.Abs(pqy - p2y)) <= precision ) {
				if( x2 < 0 ) {
					return new float[]{pqx, pqy}; 
				} else if( x2 == 0 && (pqy - q1y) * (pqy - q2y) <= 0 ) {
					return new float[]{pqx, pqy}; 
				}
			}
		} else if( x1 == 0 && x2 < 0 ) {
			// A zero x1 means p is vertical, or the crossing is at an endpoint's x. In that case
			// the y range decides.
			if( (pqy - p1y) * (pqy - p2y) <= 0 || 
			   Mathf.Abs(pqy - p1y) <= precision || Mathf.Abs(pqy - p2y) <= precision ) {
				return new float[]{pqx, pqy};
			}
		} else if( x1 < 0 && x2 == 0 ) {
			if( (pqy - q1y) * (pqy - q2y) <= 0 || 
			   Mathf.Abs(pqy - q1y) <= precision || Mathf.Abs(pqy - q2y) <= precision ) {
				return new float[]{pqx, pqy};
			}
		} else if( x1 == 0 && x2 == 0 ) {
			if( (pqy - p1y) * (pqy - p2y) <= 0 || 
			   Mathf.Abs(pqy - p1y) <= precision || Mathf.Abs(pqy - p2y) <= precision) {
				if( (pqy - q1y) * (pqy - q2y) <= 0 || 
				   Mathf.Abs(pqy - q1y) <= precision || Mathf.Abs(pqy - q2y) <= precision) {
					return new float[]{pqx, pqy};
				}
			}
		} else {
			return new float[]{pqx, pqy};
		}
		return null;
	}

	/// <summary>
	/// 三点是否成三角形，即是否在一条直线上同D
	/// </summary>
	/// <returns><c>true</c>, if left was myed, <c>false</c> otherwise.</returns>
	/// <param name="P0">P0.</param>
	/// <param name="P1">P1.</param>
	/// <param name="P2">P2.</param>
	public static float myIsLeft( Vector2 P0, Vector2 P1, Vector2 P2 ) { 
		// This is twice the signed area of triangle P0 P1 P2. A positive value means P2 is left of
		// P0->P1, and zero means the three points are collinear.
		return (P1.x - P0.x) * (P2.y - P0.y) - (P2.x - P0.x) * (P1.y - P0.y); 
	}


	/// <summary>
	/// 判断点在结尾和首尾相接的多边形内部, 仅用于相对坐标
	/// </summary>
	/// <returns><c>true</c>, if in region was myed, <c>false</c> otherwise.</returns>
	/// <param name="pnt">Point.</param>
	/// <param name="region">Region.</param>
	public static bool myIsInRegion( Vector2 pnt, List<Vector2> region ) { 
		// This is a winding-number test. It counts upward crossings with the point on the left and
		// downward crossings with it on the right, so any nonzero total is inside, including
		// self-overlapping loops.
		int windingNum = 0;
		int j = 0;
		for( int i=0; i<region.Count; i++) { 
			// j follows i by one and wraps to 0 on the last vertex, closing the polygon.
			if(i==region.Count - 1) {
				j = 0;
			} else {
				j ++;
			}
			if (region[i].y <= pnt.y) { 
				if (region[j].y > pnt.y && myIsLeft(region[i], region[j], pnt)  > 0) { 
					windingNum++;
				}
			}
			else { 
				if( region[j].y <= pnt.y && myIsLeft(region[i], region[j], pnt) < 0) {
					windingNum--;
				}
			}
		} 
		if( windingNum == 0 ) {
			return false;
		}
		return true;
	}

}
