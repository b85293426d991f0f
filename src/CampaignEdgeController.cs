/*
 * Draws a line between two dot controllers and colours it by reachability. OnDrawGizmos rotates
 * and stretches the line sprite from dot a to dot b; outside play mode it also labels and renames
 * the edge after the two dots, and in play mode it hides the label. UpdateUI needs the manager
 * that Init supplies.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class CampaignEdgeController : MonoBehaviour {
 	public CampaignDotController a;
	public CampaignDotController b;
  public UISprite line;
  public UILabel label;

	private CampaignMgr m_campaignMgr;

  public void Init(CampaignMgr campaignMgr) {
    m_campaignMgr = campaignMgr;
	}

	private void OnDrawGizmos() {
		Vector3 origin = a.transform.localPosition;
		Vector3 destination = b.transform.localPosition;
		Vector3 direction = destination - origin;

		Vector2 vector2Dir = new Vector2(direction.x, direction.y);
		// Vector2.Angle is unsigned (0 to 180), so a negative cross-product z moves it to the
		// lower half; for example, a direction of (0,-1) gives 90, which becomes 270.
		float zRot = Vector2.Angle(Vector2.right, direction);
		if(Vector3.Cross(Vector2.right, vector2Dir).z < 0f) {
			zRot = 360f - zRot;
		}

		Vector3 euAngles = new Vector3(0f, 0f, zRot);
		line.transform.localEulerAngles = euAngles;
		label.transform.localEulerAngles = euAngles;

		Vector3 scale = line.transform.localScale;
		// The line's x scale is set to the distance between the two dots in local units.
		scale.x = direction.magnitude;
		line.transform.localScale = scale;

		origin.z = -1f;
		line.transform.localPosition = origin;

		if(Application.isPlaying) {
			label.gameObject.SetActive(false);
		} else {
			label.text = a.name + " - " + b.name;
			label.transform.localPosition = (origin + destination) / 2f;

			string name = "Edge" + a.name + "-" + b.name;

			if(gameObject.name != name) {
				gameObject.name = name;
			}
		}
	}

	private void OnEnable() {
		if(Application.isPlaying) {
			label.gameObject.SetActive(false);
		}
	}

  public void UpdateUI() {
    // The line is blue only when both end dots can be reached, and grey otherwise.
    if (m_campaignMgr.CanBeReached(a.GetDot()) && m_campaignMgr.CanBeReached(b.GetDot())) {
      line.color = new Color(0, 0.6f, 1.0f);
    } else {
      line.color = new Color(0.66f, 0.66f, 0.66f);
    }
  }
}
