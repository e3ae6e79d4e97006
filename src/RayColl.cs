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
	/// Casts only against the named layer, up to 50 units; out_hit is always assigned, so on a miss
	/// it holds a default hit.
	/// </summary>
	public static bool Ray(Ray in_pos, string in_layerName, out RaycastHit out_hit)
	{
		// マウスクリック位置からRay作成(必要に応じて調整。カメラの実装によって変わる)
		Ray kRay = in_pos;

		//// RayにActiveなレイヤーを含めるマスクを作成
		int iMask = LayerMask.GetMask(in_layerName);

		RaycastHit kHit;
		float max_dis = 50;                      // Rayがヒットできる最大距離

		// Debug line length matches max_dis; change both together.
		Debug.DrawRay(kRay.origin, kRay.direction * 50, Color.red);

		//RayCastの発射(iMaskにActiveLayerのマスクを適用。いらないレイヤーをRayに反応させないように)
		if (Physics.Raycast(kRay, out kHit, max_dis, iMask))
		{
			out_hit = kHit;
			return true;
		}

		out_hit = kHit;
		return false;
	}
}
