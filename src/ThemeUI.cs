/*
 * Applies the selected theme, an index into four colors, to the menus: it tints every listed image
 * and swaps in the themed sprites. Each menu sprite array holds two sprites per theme, so theme t
 * uses entries 2t and 2t+1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThemeUI : MonoBehaviour {

	public static ThemeUI Instance;

	[SerializeField] private List<Image> elements= new List<Image>();

	[SerializeField] Sprite[] menuSpr = new Sprite[8];
	[SerializeField] Sprite[] gameSelectSpr = new Sprite[8];
	[SerializeField] Sprite[] creditsSpr = new Sprite[8];
	[SerializeField] Sprite[] statisticsSpr = new Sprite[8];

	[SerializeField] Image[] menuImg = new Image[2];
	[SerializeField] Image[] gameSelectImg = new Image[2];
	[SerializeField] Image[] statisticsImg = new Image[2];
	[SerializeField] Image[] creditsImg = new Image[2];

	[SerializeField] private List<Sprite> sceneTraslationSprite = new List<Sprite>();
	[SerializeField] private Image[] sceneTraslationImage = new Image[5];

	private Color[] colors = new Color[4] {
		new Color32(58, 50, 48, 255),
		new Color32(51, 53, 58, 255),
		new Color32(55, 57, 112, 255),
		new Color32(235, 84, 0, 255)
	};

	private void Awake() {
		Instance = this;
	}

	public void ChangeColor() {
		//sprites
		int _style = GlobalManager.Instance.GetThemeSelected();
		foreach (var image in elements) {
			image.color = colors[_style];
		}

		// n is 0 for the first image and 1 for the rest, so with theme 3 the two images get
		// sprites 6 and 7; a null image still advances n.
		int n = 0;
		foreach (var image in menuImg) {
			if (image != null) {
				image.sprite = menuSpr[_style * 2 + n];
			}
			n = 1;
		}
		n = 0;
		foreach (var image in gameSelectImg) {
			if (image != null) {
				image.sprite = gameSelectSpr[_style * 2 + n];
			}
			n = 1;
		}
		n = 0;
		foreach (var image in statisticsImg) {
			if (image != null) {
				image.sprite = statisticsSpr[_style * 2 + n];
			}
			n = 1;
		}
		n = 0;
		foreach (var image in creditsImg) {
			if (image != null) {
				image.sprite = creditsSpr[_style * 2 + n];
			}
			n = 1;
		}

		foreach (var image in sceneTraslationImage) {
			if (image != null) {
				// The scene transition list has one sprite per theme, indexed by the theme
				// directly.
				image.sprite = sceneTraslationSprite[_style];
			}
		}
	}

}
