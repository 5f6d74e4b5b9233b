/*
 * Keeps a group of language radio buttons in step with the stored language. When a button is
 * checked, it saves the new choice, reloads translations and reloads the scene. Child i of
 * lang.childs must match entry i of _languages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DranoNex
{
	public class LanguageChanger : MonoBehaviour
	{
		public RadioButtonsParent lang;
        
		private readonly string[] _languages = {"english", "french", "arabic", "german", "spanish"};

		// Start is called before the first frame update
		void Start ()
		{
			// Only the child whose index matches CurrentLanguage is turned on, after its buttons
			// get the off sprite and are unchecked; if no entry matches, nothing changes.
			for (var i = 0; i < _languages.Length; i++)
			{
				if (LanguageHelper.CurrentLanguage != _languages[i]) continue;
                
				foreach (var b in lang.childs[i].buttons)
				{
					b.image.sprite = lang.childs[i].off;
					b.gameObject.GetComponent<RadioButton>().isOn = false;
				}
                
				lang.childs[i].GetComponent<UnityEngine.UI.Button>().image.sprite = lang.childs[i].on;
				lang.childs[i].isOn = true;
				break;
			}
			foreach (var element in lang.childs)
			{
				element.OnChecked += Element_onChecked;
			}
		}
        
		private void Element_onChecked (object sender, System.EventArgs e)
		{
			// SetLanguage only stores the choice; CurrentLanguage changes only when ReloadLanguage
			// next runs.
			LanguageHelper.SetLanguage (_languages[lang.value]);
			Translator.Reload();
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}
}
