/*
 * Places a single move-target marker where a touch ray hits walkable ground and sends the player
 * toward it. A shared instance is created from a prefab on first need, SetFlg arms the ray test,
 * and Update runs it each frame only after the fade, message, player-state, stage, camera and
 * map-rotation checks pass. Put shows the marker, plays a sound, moves it to the hit point and
 * calls Player.MoveAction. During the marker tutorial step, only hits inside a fixed box count,
 * and they also hide the tutorial overlays and advance the step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Marker : MonoBehaviour {
	static private Marker m_instance;
	bool m_RayFlg;
	bool m_enable;

	Marker(){}

	/// <summary>
	/// Loads and instantiates the prefab on first access when no instance is stored yet, and takes
	/// the Marker component from that copy.
	/// </summary>
	public static Marker GetInstance{
		get{
			if (m_instance == null) {
				Object obj = Resources.Load("Models/Marker/Player_MoveMaker_Prefab", typeof(Object));
				GameObject markerObj = Instantiate(obj) as GameObject;
				m_instance = markerObj.GetComponent<Marker>();
			}

			return m_instance;
		}	
	}

	~Marker(){}

	void Start () {
		// The copy spawned here has already been stored in m_instance before its own Start runs,
		// so it does not spawn another.
		if(m_instance == null){
			Object obj = Resources.Load("Models/Marker/Player_MoveMaker_Prefab", typeof(Object));
			GameObject markerObj = Instantiate(obj) as GameObject;
			m_instance = markerObj.GetComponent<Marker>();
		}
		transform.position = new Vector3 (0.0f, 0.0f, 0.0f);

		m_RayFlg = false;
		m_enable = false;

		// The marker starts hidden and without collision until the first Put.
		GetComponentInChildren<MeshRenderer> ().enabled = m_enable;
		GetComponentInChildren<Collider> ().enabled = m_enable;


	}

	void Update () {
		if(Fade.CompletedFadeIn() == false){
			return;
		}

		if (MesCanvas.Enable) {
			return;
		}

		if(Player.NowActionState() == Player.ACTION_STATE.CLEAR || Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
		{
			m_instance.Enable = false;
			return;
		}
		if(Player.NowActionState() != Player.ACTION_STATE.WAIT && Player.NowActionState() != Player.ACTION_STATE.MOVE)
		{
			m_instance.Enable = false;
			return;
		}

		if (Stage1.GetInstance.State != Stage1.STAGE_STATE.NORMAL) {
			return;
		}
			
		if (MapRotateButton.GetUnfold()) {
			return;
		}
			
		bool cameraNotMovingFlg = CameraMgr.GetInstance.State != CameraMgr.CAMERA_STATE.MOVE;
		// m_RayFlg is not cleared after a hit, so an armed touch is tested again every frame until
		// the Enable setter resets it.
		if (m_RayFlg == true && cameraNotMovingFlg) {
			Vector3 rayHitPos = new Vector3 (0.0f, 0.0f, 0.0f);
			Vector3 normal = new Vector3 (0.0f, 0.0f, 0.0f);
			Vector3 gravity = Physics.gravity; //重力を取得

			if(!RayColl.Ray(out rayHitPos, out normal)){
				return;
			}

			// Any normal that is not almost straight up loses its y part, so slopes give a zero
			// dot below and are rejected. With the default gravity (0,-9.81,0), a normal of
			// (0.6,0.8,0) becomes (0.6,0,0), and the dot is 0.
			if (normal.y < 0.999f) {
				normal.y = 0.0f;
			}

			float dot = Vector3.Dot(gravity, normal);
			if (dot >= 0) {
				return;
			}

			// Hits more than 0.5 above the player's position are ignored.
			if(rayHitPos.y > Player.GetInstance.GetPos().y + 0.5f)
			{
				return;
			}

			//頭の高さを元にあるオブジェクトかどうか
			if (rayHitPos.y <= Player.GetInstance.GetPos().y + 0.4f && rayHitPos.y >= Player.GetInstance.GetPos().y - 0.4f) {
				//チュートリアルのマーカー配置くすし
				if (TutorialMgr.GetInstance.Tutorial == true && TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MARKER_START) {
					// In the tutorial marker step, a hit outside the tutorial box places nothing.
					if(TutorialHitTouch(rayHitPos) == true){
						Put (rayHitPos);
						NextTutoState();
					}
				} else {
					Put (rayHitPos);
				}
			} else {
				// For a hit away from the player's height, a ray is cast from 0.2 above the
				// player's height over the hit, pointing back toward the player.
				Vector3 heightPos = rayHitPos;
				heightPos.y = Player.GetInstance.GetPos().y + 0.2f;
				{
					Vector3 dir = Player.GetInstance.GetPos()- heightPos;
					Ray ray = new Ray(heightPos, dir);
					Vector3 stageHitPos;
					Vector3 stageNormal;
					if(RayColl.Ray(ray, "Stage", out stageHitPos, out stageNormal) == true){
						Vector3 subpos = stageHitPos - heightPos;
						float stageHitDistance = subpos.magnitude;
						float playerDistance = dir.magnitude;
						stageHitDistance = Mathf.Abs (stageHitDistance);
						playerDistance = Mathf.Abs (playerDistance);
						// A Stage hit farther away than the player means no Stage surface lies
						// between them.
						if(playerDistance < stageHitDistance){
							ray = new Ray(heightPos, Vector3.down);
							if(RayColl.Ray (ray, out stageHitPos, out stageNormal)){
								// The ground below the raised point must be within 0.4 of the
								// original hit height.
								if((stageHitPos.y <= rayHitPos.y + 0.4f) && (stageHitPos.y >= rayHitPos.y - 0.4f)){
									if (TutorialMgr.GetInstance.Tutorial == true && TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MARKER_START) {
										if (TutorialHitTouch(rayHitPos) == true) {
											Put(rayHitPos);
											NextTutoState();
										}
									} else {
										Put (rayHitPos);
									}
								}
							}
						}
					} else {
						// With no Stage hit at all, only the downward ground check applies.
						ray = new Ray(heightPos, Vector3.down);
						if(RayColl.Ray (ray, out stageHitPos, out stageNormal)){
							if((stageHitPos.y <= rayHitPos.y + 0.4f) && (stageHitPos.y >= rayHitPos.y - 0.4f)){
								if (TutorialMgr.GetInstance.Tutorial == true && TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MARKER_START) {
									if(TutorialHitTouch(rayHitPos) == true){
										Put(rayHitPos);
										NextTutoState();
									}
								} else {
									Put (rayHitPos);
								}
							}
						}
					}
				}
			}

		}
	}

	public void OnDestroy()
	{
	}

	void Put(Vector3 in_pos)
	{
		// The first Put reveals the mesh and collider.
		if (GetComponentInChildren<MeshRenderer> ().enabled == false) {
			m_enable = true;
			GetComponentInChildren<MeshRenderer> ().enabled = m_enable;
			GetComponentInChildren<Collider> ().enabled = m_enable;
		}
		SoundMgr.GetInstance.PlaySE("Main_SE_Marker");

		transform.position = in_pos;
		Player.MoveAction();
	}

	void NextTutoState(){
		TutorialCanvas.SetActive ("TutorialBGImage", false);

		// Both objects must exist in the scene, or Find returns null.
		GameObject.Find("TutorialBG").transform.Find ("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;
		GameObject.Find ("TutorialMaskSprite").GetComponent<SpriteMask> ().enabled = false;

		TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MARKER;
	}

	//座標タッチされたらレイの判定を行うフラグ
	public void SetFlg(bool flg)
	{
		m_RayFlg = flg;
	}

	//マーカーの座標を取得
	public Vector3 GetPos()
	{
		return transform.position;
	}

	public bool Enable
	{
		// Clearing m_RayFlg here drops any pending touch, whether the marker is shown or hidden.
		set{m_enable = value;
			m_RayFlg = false;
			GetComponentInChildren<MeshRenderer> ().enabled = m_enable;
			GetComponentInChildren<Collider> ().enabled = m_enable;}
		get{return m_enable;}
	}

	private bool TutorialHitTouch(Vector3 in_rayHitPos)
	{
		// The box bounds are widened by adjust on every side, giving inclusive ranges x 2.29 to
		// 4.5, y -4.2 to 4.2 and z 4.3 to 6.1.
		float adjust = 0.1f;
		float minX = 2.39f;
		float maxX = 4.4f;
		float minY = -4.1f;
		float maxY = 4.1f;
		float minZ = 4.4f;
		float maxZ = 6.0f;

		if (in_rayHitPos.x < minX - adjust)
			return false;

		if (in_rayHitPos.x > maxX + adjust)
			return false;

		if (in_rayHitPos.y < minY - adjust)
			return false;

		if (in_rayHitPos.y > maxY + adjust)
			return false;

		if (in_rayHitPos.z < minZ - adjust)
			return false;

		if (in_rayHitPos.z > maxZ + adjust)
			return false;

		return true;
	}
}
