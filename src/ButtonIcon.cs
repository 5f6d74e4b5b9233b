using Noun;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ButtonIcon : MonoBehaviour {
	private Image _image;
	private Button _parent;

	private static Color _color1;
	private static Color _color2;
	private static bool _init;

	private void Start() {
		_image = GetComponent<Image>();
		// The parent must carry a Button, or Update throws each frame.
		_parent = transform.parent.GetComponent<Button>();

		// The colours are static, so only the first instance parses them.
		if (_init)
			return;
		ColorUtility.TryParseHtmlString("#E0C958", out _color1);
		ColorUtility.TryParseHtmlString("#854838", out _color2);
		_init = true;
	}

	private void Update() {
		_image.color = _parent.interactable ? _color1 : _color2;
	}
}
