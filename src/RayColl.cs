/*
 * Static raycast helpers against named layers. Each overload builds or takes a Ray, masks it to
 * one layer and casts it at most 50 units. The touch overload makes a ray from the main camera
 * through the current touch point and targets the "Stage" layer. The Stage overloads forward to
 * the layer-named overload, which calls the RaycastHit version and turns its result into a point
 * and a normal. RaySphere does the same with a thin sphere cast.
 */
using UnityEngine;

public class RayColl : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
	/// <summary>
	/// The lowest-level overload, where every point-and-normal Ray overload ends up. out_hit is
	/// assigned on a miss too.
	/// </summary>
	public static bool Ray(Ray in_ray, string in_layerName, out RaycastHit out_hit)
	{
		// マウスクリック位置からRay作成(必要に応じて調整。カメラの実装によって変わる)
		Ray kRay = in_ray;

		//// RayにActiveなレイヤーを含めるマスクを作成
		int iMask = LayerMask.GetMask(in_layerName);

		RaycastHit kHit;
		float max_dis = 50;                      // Rayがヒットできる最大距離

		// Draws the full 50-unit ray in red for one frame in the editor's Scene view. It has no
		// effect on the hit test.
		Debug.DrawRay(kRay.origin, kRay.direction * max_dis, Color.red);

		//RayCastの発射(iMaskにActiveLayerのマスクを適用。いらないレイヤーをRayに反応させないように)
		if (Physics.Raycast(kRay, out kHit, max_dis, iMask))
		{
			out_hit = kHit;
			return true;
		}

		out_hit = kHit;
		return false;
	}

	/// <summary>
	/// 画面のタッチ位置からカメラのRayを飛ばし、Stageレイヤーに当たった座標と法線を返す
	/// </summary>
	public static bool Ray(out Vector3 out_hitPos, out Vector3 out_normal)
	{
		// TouchMgr supplies the screen coordinates. ScreenPointToRay ignores the z value.
		Ray kRay = Camera.main.ScreenPointToRay(new Vector3(TouchMgr.GetTouchX(), TouchMgr.GetTouchY(), 0.0f));
		return Ray(kRay, "Stage", out out_hitPos, out out_normal);
	}

	/// <summary>
	/// 指定のRayでStageレイヤー(地面)に当たった座標と法線を返す
	/// </summary>
	public static bool Ray(Ray in_ray, out Vector3 out_hitPos, out Vector3 out_normal)
	{
		return Ray(in_ray, "Stage", out out_hitPos, out out_normal);
	}

	/// <summary>
	/// 指定のレイヤーに当たった座標と法線を返す。外れた時はどちらもゼロ
	/// </summary>
	public static bool Ray(Ray in_ray, string in_layerName, out Vector3 out_hitPos, out Vector3 out_normal)
	{
		RaycastHit kHit;
		bool hit = Ray(in_ray, in_layerName, out kHit);
		out_hitPos = hit ? kHit.point : Vector3.zero;
		out_normal = hit ? kHit.normal : Vector3.zero;
		return hit;
	}

	/// <summary>
	/// 球を飛ばして指定のレイヤーに当たった座標と法線を返す。届く距離はRayと同じ
	/// </summary>
	public static bool RaySphere(Ray in_ray, string in_layerName, out Vector3 out_hitPos, out Vector3 out_normal)
	{
		int iMask = LayerMask.GetMask(in_layerName);
		float max_dis = 50;                      // Rayがヒットできる最大距離
		// With a radius of 0.05 units, the cast hits anything that comes within that distance of
		// the ray's path, up to the same 50 units as Ray.
		float radius = 0.05f;                    // 球の半径

		RaycastHit kHit;
		if (Physics.SphereCast(in_ray, radius, out kHit, max_dis, iMask))
		{
			out_hitPos = kHit.point;
			out_normal = kHit.normal;
			return true;
		}

		out_hitPos = Vector3.zero;
		out_normal = Vector3.zero;
		return false;
	}
}
