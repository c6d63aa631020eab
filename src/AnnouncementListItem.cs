/*
 * Shows one announcement as a row in a list. InitListItem copies the info, starts loading the
 * image, sets the localized texts, the elapsed time and the category icon, and shows the collect
 * panel when there is a reward. The row grows through AddSize for a long description, for the
 * reward panel and for a loaded image. Images are cached in the persistent data folder under the
 * URL with its slashes removed. The collect button hands this row to AnnouncementModel so that
 * CollectCallBack can switch the row to its collected state.
 */
using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementListItem : MonoBehaviour {
	private AnnouncementCategory announcementCategory;
	private RewardID rewardType;
	private float rewardAmount;

	/// <summary>
	/// Called with the cache file name after an image is shown, but not when loading failed or gave
	/// no texture.
	/// </summary>
	public Action<string> DownloadCompleteDelegate;

	public RectTransform imageAnchor;
	public MeshRenderer image;
	public tk2dSlicedSprite imageBoarder;
	public Image upperBG;
	public Image lowerBG;
	public TextMeshPro title;
	public Text desc;
	public Text time;
	public tk2dSprite icon;

	[Header("Collect Button")]
	public GameObject collectBG;
	public tk2dUIItem collectButton;
	public TextMeshPro collectButtonText;
	public TextMeshPro collectTypeText;
	public TextMeshPro collectCollectedText;

	private RectTransform rect;
	private LayoutElement layout;
	private AnnouncementModel aMod;
	private int announcementID = -1;
	/// <summary>
	/// Extra row heights, in the same units as the rect size: imageBuffer goes below an image, and
	/// collectBuffer is used for the reward panel and the upward shift of the description.
	/// </summary>
	private float imageBuffer = 0.2f;
	private float collectBuffer = 2.2f;

	/// <summary>
	/// Caches the components that AddSize uses, so it must run before InitListItem.
	/// </summary>
	public void Awake() {
		collectButton.OnClick += CollectButtonHandler;
		rect = GetComponent<RectTransform>();
		layout = GetComponent<LayoutElement>();
	}

	public void InitListItem(AnnouncementInfo iInfo) {
		// aMod is used by the download and collect code, so those only work after this call.
		aMod = Singleton<AnnouncementModel>.instance;
		// init
		announcementID = iInfo.announcementID;
		announcementCategory = iInfo.category;
		rewardType = iInfo.reward;
		rewardAmount = iInfo.rewardAmount;

		// update texts
		if (iInfo.imageID != string.Empty) {
			// The coroutine is started by name, so StopCoroutine("DownloadImage") can stop it;
			// with an empty imageID the row shows no image and does not grow for one.
			StartCoroutine("DownloadImage", iInfo.imageID);
		}

		desc.text = LocalizationModel.GetLocalizedString(iInfo.description);

		SetUpText();

		Singleton<LocalizationModel>.instance.SetFontAndText(title, iInfo.title);
		time.text = GHTool.GetTimePassedString(iInfo.timeStamp);

		icon.SetSprite("Announcement_" + announcementCategory);

		// set reward stuff
		if (rewardType != RewardID.None) {
			// Moves the description up by the same amount the row grows, which makes room for the
			// reward panel.
			Vector3 lPos = desc.gameObject.transform.localPosition;
			lPos.y += collectBuffer;
			desc.gameObject.transform.localPosition = lPos;

			collectBG.gameObject.SetActive(true);
			Singleton<LocalizationModel>.instance.SetFontAndText(collectButtonText, "COLLECT");
			Singleton<LocalizationModel>.instance.SetFontAndText(collectTypeText, "REWARD");
			collectTypeText.text += CreateRewardText(rewardType);
			collectCollectedText.gameObject.SetActive(false);

			// If the reward was already collected, the row shows its collected state at once.
			if (aMod.allNewsCollected.Contains(announcementID)) {
				CollectCallBack();
			}

			AddSize(collectBuffer);
		}
	}

	#region image
	IEnumerator DownloadImage(string url) {
		string file = url;
		// Strips every slash, so "a/b/c.png" becomes "abc.png", which serves both as the cache
		// file name and as the callback argument.
		while (file.Contains("/")) {
			file = file.Remove(file.IndexOf("/"), 1);
		}

		if (!Directory.Exists(Application.persistentDataPath + "/Announcement_Images")) {
			Directory.CreateDirectory(Application.persistentDataPath + "/Announcement_Images");
		}

		/// check if image already saved
		if (File.Exists(Path.Combine(Application.persistentDataPath + "/Announcement_Images", file))) {
			WWW www = new WWW("file://" + Path.Combine(Application.persistentDataPath + "/Announcement_Images", file));
			yield return www;

			if (string.IsNullOrEmpty(www.error)) {
				var headerTex = www.texture;
				if (headerTex != null) {

					Vector3 newScale = imageAnchor.localScale;
					// Keeps the aspect ratio: with an x scale of 1 and a 400x200 texture, y
					// becomes 0.5 and the row grows by 0.7.
					newScale.y = newScale.x * (headerTex.height / (float)headerTex.width);
					imageAnchor.localScale = newScale;
					AddSize(imageAnchor.localScale.y + imageBuffer);

					imageBoarder.gameObject.SetActive(true);
					Vector2 newBoarderDim = imageBoarder.dimensions;
					// Converts the scale to sprite dimensions plus 5, so a scale of 0.5 gives a
					// height of 55.
					newBoarderDim.y = imageAnchor.localScale.y * 100 + 5;
					imageBoarder.dimensions = newBoarderDim;

					imageAnchor.gameObject.SetActive(true);
					
					image.material.SetTexture("_MainTex", headerTex);

					yield return new WaitForSeconds(0.1f);

					if (DownloadCompleteDelegate != null) {
						DownloadCompleteDelegate(file);
					}
				}
			}
		} else {
			// Asked before downloading; the answer decides whether the bytes are written to the
			// cache.
			bool saveToDevice = aMod.SavingFile(file);
			WWW www = new WWW(url);

			yield return www;

			if (string.IsNullOrEmpty(www.error)) {
				// Errors while applying the texture or writing the file are logged, and the
				// listener is still notified afterwards; a failed request notifies no one.
				try {
					var headerTex = www.texture;
					if (headerTex != null) {
						Vector3 newScale = imageAnchor.localScale;
						newScale.y = newScale.x * (headerTex.height / (float)headerTex.width);
						imageAnchor.localScale = newScale;
						AddSize(imageAnchor.localScale.y + imageBuffer);

						imageBoarder.gameObject.SetActive(true);
						Vector2 newBoarderDim = imageBoarder.dimensions;
						newBoarderDim.y = imageAnchor.localScale.y * 100 + 5;
						imageBoarder.dimensions = newBoarderDim;

						imageAnchor.gameObject.SetActive(true);
						
						image.material.SetTexture("_MainTex", headerTex);

						if (saveToDevice) {
							File.WriteAllBytes(Path.Combine(Application.persistentDataPath + "/Announcement_Images", file), www.bytes);
						}
					}
				} catch (Exception e) {
					GHDebug.LogError(e.Message, this);
				}
				yield return new WaitForSeconds(0.1f);

				if (DownloadCompleteDelegate != null) {
					DownloadCompleteDelegate(file);
				}
			}
		}
	}
	#endregion

	private void SetUpText() {
		// Preferred text height above 40 is divided by 100 into row units, so a height of 140
		// grows the row by 1, and a height of 40 or less adds nothing.
		float lHeightDiff = (LayoutUtility.GetPreferredHeight(desc.rectTransform) - 40) / 100;
		if (lHeightDiff > 0) {
			AddSize(lHeightDiff);
		}
	}

	/// <summary>
	/// Grows the rect, the lower background and the layout minimum height by the same amount so the
	/// layout group sees the new height.
	/// </summary>
	private void AddSize(float iSize) {
		Vector2 newSize = rect.sizeDelta;
		newSize.y += iSize;
		rect.sizeDelta = newSize;

		Vector2 newLower = lowerBG.rectTransform.sizeDelta;
		newLower.y += iSize;
		lowerBG.rectTransform.sizeDelta = newLower;

		layout.minHeight += iSize;
	}

	#region collect
	private void CollectButtonHandler() {
		// Passes this row so the model can call CollectCallBack on it.
		aMod.CollectAnnouncementReward(announcementID, this);
	}

	/// <summary>
	/// Rebuilds the reward text because it runs both from InitListItem and after collecting; it
	/// also hides the button and unsubscribes the handler so the reward cannot be collected again
	/// from this row.
	/// </summary>
	public void CollectCallBack() {
		collectBG.gameObject.SetActive(true);
		collectButton.gameObject.SetActive(false);
		Singleton<LocalizationModel>.instance.SetFontAndText(collectTypeText, "REWARD");
		collectTypeText.text += CreateRewardText(rewardType);
		collectTypeText.alpha = 0.5f;
		collectCollectedText.gameObject.SetActive(true);
		Singleton<LocalizationModel>.instance.SetFontAndText(collectCollectedText, "REWARD_COLLECTED");
		collectCollectedText.text += " <sprite=\"textSprites\" index=27>";
		collectButton.OnClick -= CollectButtonHandler;
	}

	private string CreateRewardText(RewardID iReward) {
		// With an amount of 50 this starts as ": 50 " followed by a sprite tag; reward types
		// without a case get no sprite.
		string lText = ": " + rewardAmount + " ";

		switch (iReward) {
		case RewardID.MonsterGold: {
			lText += "<sprite=\"textSprites\" index=9>";
			break;
		}
		case RewardID.Diamonds: {
			lText += "<sprite=\"textSprites\" index=0>";
			break;
		}
		case RewardID.Equipment: {
			lText += "<sprite=\"textSprites\" index=7>";
			break;
		}
		case RewardID.Perk: {
			lText += "<sprite=\"textSprites\" index=15>";
			break;
		}
		case RewardID.Relics: {
			lText += "<sprite=\"textSprites\" index=3>";
			break;
		}
		case RewardID.HelperWeapon: {
			lText += "<sprite=\"textSprites\" index=12>";
			break;
		}
		case RewardID.SkillPoint: {
			lText += "<sprite=\"textSprites\" index=24>";
			break;
		}
		case RewardID.ChestTokens: {
			lText += "<sprite=\"textSprites\" index=28>";
			break;
		}
		case RewardID.Avatar: {
			lText += "<sprite=\"textSprites\" index=5>";
			break;
		}
		case RewardID.Pet: {
			lText += "<sprite=\"textSprites\" index=8>";
			break;
		}
		case RewardID.PetWithLevel: {
			// PetWithLevel replaces the whole text and shows the amount through the localized
			// level format.
			lText = ": " + GHTool.Format(LocalizationModel.GetLocalizedString("LEVEL_SHORT"), rewardAmount) + " <sprite=\"textSprites\" index=8>";
			break;
		}
		default: {
			break;
		}
		}
		return lText;
	}
	#endregion
}
