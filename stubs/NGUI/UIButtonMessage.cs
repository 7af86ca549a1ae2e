// Stand-in for NGUI's UIButtonMessage: when its button is clicked (the OnClick message), sends functionName to target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>The object that receives the message; null means this GameObject.</summary>
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}
