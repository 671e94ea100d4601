/*
 * Static math helpers with no shared state. They rotate vectors by a quaternion built from its
 * matrix columns, or about one axis. They round doubles to a number of decimal digits in three
 * directions. They also run a short raycast from an object's collider bounds against the Ground
 * layer.
 */
using UnityEngine;

namespace RennoTro
{
    public class UMath
    {
        /// <summary>
        /// Builds qRot*vPot as a matrix product: each component of vPot scales the matching column,
        /// and the three columns are summed. The column formulas use 2(x²+w²)-1 forms, which equal
        /// the rotation matrix only for a unit quaternion. Identity (0,0,0,1) gives columns
        /// (1,0,0), (0,1,0) and (0,0,1), so vPot comes back unchanged.
        /// </summary>
        public static Vector3 RotPosFromZero(Vector3 vPot, Quaternion qRot)
        {
            Vector3 vecRotation = Vector3.zero;

            vecRotation += (GetColumn0(qRot) * vPot.x);
            vecRotation += (GetColumn1(qRot) * vPot.y);
            vecRotation += (GetColumn2(qRot) * vPot.z);

            return vecRotation;
        }
        public static Vector3 GetColumn0(Quaternion qRot)
        {
            Vector3 vecRot = new Vector3(2.0f * (qRot.x * qRot.x + qRot.w * qRot.w) - 1.0f, 2.0f * (qRot.y * qRot.x + qRot.z * qRot.w), 2.0f * (qRot.z * qRot.x - qRot.y * qRot.w));
            return vecRot;
        }
        public static Vector3 GetColumn1(Quaternion qRot)
        {
            Vector3 vecRot = new Vector3(2.0f * (qRot.x * qRot.y - qRot.z * qRot.w), 2.0f * (qRot.y * qRot.y + qRot.w * qRot.w) - 1.0f, 2.0f * (qRot.z * qRot.y + qRot.x * qRot.w));
            return vecRot;
        }
        public static Vector3 GetColumn2(Quaternion qRot)
        {
            Vector3 vecRot = new Vector3(2.0f * (qRot.x * qRot.z + qRot.y * qRot.w), 2.0f * (qRot.y * qRot.z - qRot.x * qRot.w), 2.0f * (qRot.z * qRot.z + qRot.w * qRot.w) - 1.0f);
            return vecRot;
        }

        /// <summary>
        /// Rotates in the y-z plane by an angle in radians and returns a unit vector, so the input
        /// length is lost. Example: (0,1,0) at π/2 gives y = 0 and z = -1.
        /// </summary>
        public static Vector3 RotateX(Vector3 v, float angle)
        {
            var sin = Mathf.Sin(angle);
            var cos = Mathf.Cos(angle);

            float ty = v.y;
            float tz = v.z;

            v.y = (cos * ty) + (sin * tz);
            v.z = (cos * tz) - (sin * ty);
            return v.normalized;
        }

        /// <summary>
        /// Same pattern in the x-z plane: (1,0,0) at π/2 gives x = 0 and z = -1 before normalizing.
        /// </summary>
        public static Vector3 RotateY(Vector3 v, float angle)
        {
            var sin = Mathf.Sin(angle);
            var cos = Mathf.Cos(angle);

            float tx = v.x;
            float tz = v.z;

            v.x = (cos * tx) + (sin * tz);
            v.z = (cos * tz) - (sin * tx);
            return v.normalized;
        }

        public static Vector3 RotateZ(Vector3 v, float angle)
        {
            var sin = Mathf.Sin(angle);
            var cos = Mathf.Cos(angle);

            float tx = v.x;
            float ty = v.y;

            v.x = (cos * tx) + (sin * ty);
            v.y = (cos * ty) - (sin * tx);
            return v.normalized;
        }

        /// <summary>
        /// Rounds half away from zero at iDigits decimals by scaling, shifting by 0.5 and
        /// truncating. For 1.25 at 1 digit, floor(13)/10 = 1.3; for -1.25, ceil(-13)/10 = -1.3.
        /// Negative iDigits round to tens, hundreds and so on.
        /// </summary>
        public static double ToHalfAdjust(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ? System.Math.Floor(dValue * dCoef + 0.5) / dCoef :
                                System.Math.Ceiling(dValue * dCoef - 0.5) / dCoef;
        }

        /// <summary>
        /// Rounds away from zero: 1.21 at 1 digit gives ceil(12.1)/10 = 1.3, and -1.21 gives
        /// floor(-12.1)/10 = -1.3.
        /// </summary>
        public static double ToRoundUp(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ? System.Math.Ceiling(dValue * dCoef) / dCoef :
                                System.Math.Floor(dValue * dCoef) / dCoef;
        }

        /// <summary>
        /// Truncates toward zero: 1.29 at 1 digit gives 1.2, and -1.29 gives -1.2.
        /// </summary>
        public static double ToRoundDown(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                                System.Math.Ceiling(dValue * dCoef) / dCoef;
        }

        /// <summary>
        /// obj 의 center에서부터 direction  방향으로 length 만큼 거리가 무언가에 닿았는지 확인한다.
        /// </summary>
        /// <param name="obj">현재 검사의 기준이 될 객체(점)</param>
        /// <param name="direction">시작점(현재 객체)으로 부터의 방향(벡터)</param>
        /// <param name="result">닿았을 경우 부딪친 객체의 정보가 반환된다.</param>
        public static bool CollisitonBoundBox(Transform obj, Vector3 direction, out RaycastHit result)
        {
			// Assigned first because an out parameter must be set on every return path, including
			// the early ones.
			result = new RaycastHit();
            if (obj.transform.GetComponent<Collider>() == null || !obj.transform.GetComponent<Collider>().enabled)
                return false;

			Vector3 center = new Vector3(obj.GetComponent<Collider>().bounds.center.x, obj.GetComponent<Collider>().bounds.center.y, obj.transform.position.z);
			Vector3 left = new Vector3(obj.GetComponent<Collider>().bounds.center.x - obj.GetComponent<Collider>().bounds.size.x / 2, obj.GetComponent<Collider>().bounds.center.y, obj.transform.position.z);
			Vector3 right = new Vector3(obj.GetComponent<Collider>().bounds.center.x + obj.GetComponent<Collider>().bounds.size.x / 2, obj.GetComponent<Collider>().bounds.center.y, obj.transform.position.z);

			Vector3[] check = { center, left, right };

			// Rays reach 60% of the collider's height, so a collider with zero height never
			// reports contact.
			float boundY = obj.GetComponent<Collider>().bounds.size.y * 0.6f;

			if (boundY <= 0)
				return false;

			// A trigger or self hit at one origin does not search further along that ray; the loop
			// moves on to the next origin. The first solid hit on another object returns true.
			for (int i = 0; i < check.Length; i++)
			{
				if (Physics.Raycast(check[i], direction, out result, boundY, 1 << LayerMask.NameToLayer("Ground")))
				{
					if (result.collider && result.collider.isTrigger)
						continue;

					if (result.collider.gameObject.transform == obj)
						continue;

					return true;
				}
			}
            
			return false;
        }
    }

}
