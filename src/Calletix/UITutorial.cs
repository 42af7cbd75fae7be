/*
 * Shows tutorial images in the current language one sprite at a time. It restarts from the first
 * image each time it is enabled and closes after the last one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

namespace Calletix
{
	public class UITutorial : MonoBehaviour
	{
		[SerializeField] List<Sprite> tutorialImagesEN;
		[SerializeField] List<Sprite> tutorialImagesZH;
		[SerializeField] List<Sprite> tutorialImages;
		[SerializeField] Image tutorialImage;
		[SerializeField] bool isLocalTutorial = false;

		int currentIndex;

		void OnEnable()
		{
			ResetTutorial();
		}

		void ResetTutorial()
		{
			currentIndex = 0;

			// Any language other than "Chinese" uses the English list.
			if (LocalizationManager.CurrentLanguage == "Chinese")
			{
				tutorialImages = tutorialImagesZH;
			}
			else
			{
				tutorialImages = tutorialImagesEN;
			}

			if (tutorialImages.Count > 0)
			{
				tutorialImage.sprite = tutorialImages[currentIndex];
			}
		}

		public void OnNext()
		{
			if (LocalizationManager.CurrentLanguage == "Chinese")
			{
				tutorialImages = tutorialImagesZH;
			}
			else
			{
				tutorialImages = tutorialImagesEN;
			}

			// With 3 images, indexes go 0, 1, 2 and the next call closes; an empty list closes at
			// once. The list is re-picked each step, so a language change keeps the index.
			if (currentIndex < tutorialImages.Count - 1)
			{
				currentIndex++;
				tutorialImage.sprite = tutorialImages[currentIndex];
			}
			else
			{
				OnClose();
			}
		}

		void OnClose()
		{
			// A local tutorial hides itself with a close sound; otherwise the HUD hides the
			// tutorial panel.
			if (isLocalTutorial)
			{
				SFXManager.Main.Play(RM.instance.closeWindowSfx);
				gameObject.SetActive(false);
			}
			else
			{
				UIManager.instance.UIHud.OnHidePanel(UIManager.UINames.Tutorial);
			}
		}
	}
}
