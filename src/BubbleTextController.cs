/*
 * Exposes the label set in the inspector so BubbleText can set its text, colour and size.
 */
using UnityEngine;




public class BubbleTextController : MonoBehaviour {



	[SerializeField] private UILabel label;



	public UILabel Label {

		get {

			return label;

		}		

	}

}
