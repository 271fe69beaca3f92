/*
 * Drives a photo-filter menu that edits a shared post-processing profile through its user LUT and
 * colour grading effects. Start turns both effects off and resets them, then FilterPreview renders
 * one thumbnail per texture in lutList and adds a button for each that calls SetLut with its
 * index. The toggle, reset and slider handlers are meant for UI events. Each reads a settings
 * block from the profile, changes one field and assigns the block back, so the profile sees the
 * change. ChangeMenu and ChangeCustomMenu first clear every tab through their UnSelect methods,
 * then highlight the requested one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;    
using UnityEngine.PostProcessing;
using UnityEngine.Events;
using TMPro;

public class MenuFilter : MonoBehaviour
{
    public PostProcessingProfile profile;
    public GameObject filter;
    public GameObject custom;
    public GameObject filterMenu;
    public GameObject customMenu;
    public GameObject customBase;
    public GameObject customHsv;
    public GameObject customBaseSetting;
    public GameObject customHsvSetting;
    /// <summary>
    /// Set only by SetFilterOnOff. ResetFilter and SetFilterPower enable the LUT effect without
    /// touching it.
    /// </summary>
    public bool filterEnabled;
    /// <summary>
    /// Set only by SetCustomOnOff, which itself reads the profile's own enabled state rather than
    /// this field.
    /// </summary>
    public bool customEnabled;
    public Sprite filterSprite;
    public Sprite customSprite;
    public Sprite filterSelectSprite;
    public Sprite customSelectSprite;
    public Slider postSlider;
    public Slider tmpSlider;
    public Slider tintSlider;
    public Slider contrastSlider;
    public Slider hsvSlider;
    public Slider satSlider;
    public Sprite onSprite;
    public Sprite offSprite;
    public Slider filterPowerSlider;
    Material previewMat;
    public Image previewImg;
    public GameObject filterPreviewPrefab;
    public GameObject filterScrollContent;
    Color selectedMenuColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Background given to both top tabs by UnSelectMenu.
    /// </summary>
    Color menuColor = new Color32(0, 0, 0, 0);
    Color selectedFontColor = new Color32(0, 0, 0, 0);
    Color fontColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Overwritten in FilterPreview with a height scaled to the current screen, so the inspector
    /// value does not survive Start.
    /// </summary>
    public float previewImgHeight = 210;
    public List<Texture2D> lutList;
    /// <summary>
    /// Height-to-width ratio of a 16:9 portrait screen, which ChangeMenu compares against the real
    /// screen.
    /// </summary>
    float screenRatio = 16f/9f;

    void Start()
    {
        // Both effects start disabled and at default settings, so the toggles begin from off no
        // matter what the profile asset held.
        profile.colorGrading.enabled = false;
        profile.userLut.enabled = false;
        profile.colorGrading.Reset();
        profile.userLut.Reset();
        FilterPreview();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FilterPreview()
    {
        // Pass 0 draws the source image and pass 3 applies the LUT set in _LUT.
        previewMat = new Material(Shader.Find("Hidden/Amplify Color/Preview"));
        previewMat.hideFlags = HideFlags.HideAndDontSave;

        RenderTexture oldRT = RenderTexture.active;
        
        Vector2 previewImgSize = previewImg.GetComponent<RectTransform>().sizeDelta;

        // Scales the content height from a 1920-unit reference to real pixels. For example, 210 at
        // Screen.height 1080 gives 210*1080/1920 = 118.125.
        previewImgHeight = filterScrollContent.GetComponent<RectTransform>().sizeDelta.y*Screen.height/1920;
        // Keeps the preview image's aspect ratio. A 300x200 image at height 118.125 gives width
        // 177.19, and the casts below truncate this to 177x118.
        float filterWidth = previewImgSize.x * (previewImgHeight/previewImgSize.y);
        RenderTexture rt = RenderTexture.GetTemporary((int)filterWidth, (int)previewImgHeight, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
        rt.Create();

        // The source image is drawn into this texture once, so every LUT pass below reads from it
        // instead of redrawing the sprite.
        RenderTexture SourceRT = RenderTexture.GetTemporary((int)filterWidth, (int)previewImgHeight, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
        SourceRT.Create();
        RenderTexture.active = SourceRT;
        Debug.Log(previewImgSize);
        // The caller's sRGB write setting is saved, forced on for the blit, and restored after it.
        bool sRGBWrite = GL.sRGBWrite;
        GL.sRGBWrite = true;
        Graphics.Blit(previewImg.sprite.texture, SourceRT, previewMat, 0);
        GL.sRGBWrite = sRGBWrite;

        RenderTexture.active = oldRT;
        for (int i = 0; i < lutList.Count; i++)
        {
            // Each button's lambda captures this per-iteration copy. The loop variable i is shared
            // by all iterations, so capturing it would give every button the final value.
            int index = i;
            oldRT = RenderTexture.active;
            GL.sRGBWrite = true;
            previewMat.SetTexture("_LUT", lutList[i]);
            // Reuses one target texture for every LUT, so its contents must be copied out before
            // the next iteration overwrites them.
            Graphics.Blit(SourceRT, rt, previewMat, 3);
            GL.sRGBWrite = sRGBWrite;
            RenderTexture.active = oldRT;

            GameObject filterpreview = Instantiate(filterPreviewPrefab);
            // Each button is named after its LUT index.
            filterpreview.name = i.ToString();
            filterpreview.transform.SetParent(filterScrollContent.transform);
            filterpreview.GetComponent<ButtonScroll>().onClick.AddListener(() => SetLut(index));

            int width = rt.width;
            int height = rt.height;
            // A new texture is made per LUT because each sprite needs its own copy of the pixels.
            Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            // ReadPixels copies from the active render target, so rt must be made active first.
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            filterpreview.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect( 0.0f, 0.0f, width, height), new Vector2(0.5f, 0.5f));
            filterpreview.GetComponent<Image>().SetNativeSize();

            // The arithmetic is integer, converting pixels back to reference units and multiplying
            // by Count-1. For example, 177*1920/1080 = 314, and with 5 LUTs the width is 314*4 =
            // 1256. The result is the same on every iteration.
            filterScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(rt.width * 1920 / Screen.height * (lutList.Count-1), filterScrollContent.GetComponent<RectTransform>().sizeDelta.y);
            // Shifts the content right by half its width, which places the left end of the strip
            // at the anchor.
            filterScrollContent.GetComponent<RectTransform>().localPosition = new Vector3(filterScrollContent.GetComponent<RectTransform>().sizeDelta.x / 2, filterScrollContent.GetComponent<RectTransform>().localPosition.y, filterScrollContent.GetComponent<RectTransform>().localPosition.z);
        }
        // The previews hold their own copies, so the screen is made the target again and the
        // temporaries and the material are freed; otherwise each scene load would leak them.
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        RenderTexture.ReleaseTemporary(SourceRT);
        Destroy(previewMat);
    }

    /// <summary>
    /// Applies the LUT at full strength. It does not enable the effect, so the result shows only
    /// once the filter toggle is on.
    /// </summary>
    public void SetLut(int index)
    {
        var userLutSettings = profile.userLut.settings;
        userLutSettings.lut = lutList[index];
        userLutSettings.contribution = 1;
        profile.userLut.settings = userLutSettings;
    }
    
    public void SetFilterOnOff()
    {
        // The toggle is found by object name on every call, so a scene object named FilterToggle
        // must exist.
        GameObject filterToggle = GameObject.Find("FilterToggle");
        // The branch reads the profile's state rather than filterEnabled, so the sprite and field
        // always follow the effect.
        if(profile.userLut.enabled)
        {
            filterToggle.GetComponent<Image>().sprite = offSprite;
            profile.userLut.enabled = false;
            filterEnabled = false;
        }
        else
        {
            filterToggle.GetComponent<Image>().sprite = onSprite;
            profile.userLut.enabled = true;
            filterEnabled = true;
        }
    }

    /// <summary>
    /// Clears the LUT and forces the effect on. It leaves filterEnabled and the toggle sprite
    /// unchanged.
    /// </summary>
    public void ResetFilter()
    {
        profile.userLut.enabled = true;
        var userLutSettings = profile.userLut.settings;
        userLutSettings.lut = null;
        userLutSettings.contribution = 1;
        profile.userLut.settings = userLutSettings;
    }

    /// <summary>
    /// Copies the slider value into the LUT contribution and turns the effect on.
    /// </summary>
    public void SetFilterPower()
    {
        profile.userLut.enabled = true;
        var userLutSettings = profile.userLut.settings;
        userLutSettings.contribution = filterPowerSlider.value;
        profile.userLut.settings = userLutSettings;
    }

    public void SetCustomOnOff()
    {
        // Needs a scene object named CustomToggle, looked up by name each call.
        GameObject customToggle = GameObject.Find("CustomToggle");
        if(profile.colorGrading.enabled)
        {
            customToggle.GetComponent<Image>().sprite = offSprite;
            profile.colorGrading.enabled = false;
            customEnabled = false;
        }
        else
        {
            customToggle.GetComponent<Image>().sprite = onSprite;
            profile.colorGrading.enabled = true;
            customEnabled = true;
        }
    }
    
    /// <summary>
    /// Resets only the profile, leaving the slider positions unchanged. ResetBase also moves the
    /// sliders.
    /// </summary>
    public void ResetCustom()
    {
        profile.colorGrading.Reset();
    }

    /// <summary>
    /// Each tab needs children named Text and Image, because Transform.Find looks them up by those
    /// names.
    /// </summary>
    public void UnSelectMenu()
    {
        filter.GetComponent<Image>().color = menuColor;
        filter.transform.Find("Text").GetComponent<Text>().color = Color.white;
        filter.transform.Find("Image").GetComponent<Image>().sprite = filterSprite;
        custom.GetComponent<Image>().color = menuColor;
        custom.transform.Find("Text").GetComponent<Text>().color = Color.white;
        custom.transform.Find("Image").GetComponent<Image>().sprite = customSprite;

        filterMenu.SetActive(false);
        customMenu.SetActive(false);

    }

    /// <summary>
    /// Any string other than "filter" or "custom" leaves both menus closed after UnSelectMenu.
    /// </summary>
    public void ChangeMenu(string menu)
    {
        UnSelectMenu();
        if(menu == "filter")
        {
            filter.GetComponent<Image>().color = Color.white;
            filter.transform.Find("Text").GetComponent<Text>().color = Color.black;
            filter.transform.Find("Image").GetComponent<Image>().sprite = filterSelectSprite;
            
            filterMenu.SetActive(true);
        }
        else if(menu == "custom")
        {
            custom.GetComponent<Image>().color = Color.white;
            custom.transform.Find("Text").GetComponent<Text>().color = Color.black;
            custom.transform.Find("Image").GetComponent<Image>().sprite = customSelectSprite;
            
            customMenu.SetActive(true);

            // This branch runs only when the screen is wider than 16:9 portrait by more than 0.2.
            // For example, 1536x2048 gives 1.778-1.333 = 0.444, so the sliders resize, while
            // 1080x1920 gives 0 and they keep their size.
            if (screenRatio - (float)Screen.height/(float)Screen.width > 0.2f)
            {
                // Each slider is set to 3/8 of the custom menu width, for example 800 becomes 300.
                // Its height is kept.
                postSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(customMenu.GetComponent<RectTransform>().rect.width/2*0.75f, postSlider.GetComponent<RectTransform>().sizeDelta.y);
                tmpSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(customMenu.GetComponent<RectTransform>().rect.width/2*0.75f, tmpSlider.GetComponent<RectTransform>().sizeDelta.y);
                tintSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(customMenu.GetComponent<RectTransform>().rect.width/2*0.75f, tintSlider.GetComponent<RectTransform>().sizeDelta.y);
                contrastSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(customMenu.GetComponent<RectTransform>().rect.width/2*0.75f, contrastSlider.GetComponent<RectTransform>().sizeDelta.y);
                hsvSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(customMenu.GetComponent<RectTransform>().rect.width/2*0.75f, hsvSlider.GetComponent<RectTransform>().sizeDelta.y);
                satSlider.GetComponent<RectTransform>().sizeDelta = new Vector2(customMenu.GetComponent<RectTransform>().rect.width/2*0.75f, satSlider.GetComponent<RectTransform>().sizeDelta.y);
            }
        }
    }

    public void UnSelectCustomMenu()
    {
        // Grey used for unselected sub-tabs. Their font is also reset to normal, though
        // ChangeCustomMenu only changes the colour.
        Color32 customMenuColor = new Color32(0x85, 0x85, 0x85, 0xff);

        customBase.transform.Find("Text").GetComponent<Text>().color = customMenuColor;
        customBase.transform.Find("Text").GetComponent<Text>().fontStyle = FontStyle.Normal;
        customHsv.transform.Find("Text").GetComponent<Text>().color = customMenuColor;
        customHsv.transform.Find("Text").GetComponent<Text>().fontStyle = FontStyle.Normal;

        customBaseSetting.SetActive(false);
        customHsvSetting.SetActive(false);
    }

    public void ChangeCustomMenu(string menu)
    {
        UnSelectCustomMenu();
        if(menu == "base")
        {
            customBase.transform.Find("Text").GetComponent<Text>().color = Color.black;
            
            customBaseSetting.SetActive(true);
        }
        else if(menu == "hsv")
        {
            customHsv.transform.Find("Text").GetComponent<Text>().color = Color.black;
            
            customHsvSetting.SetActive(true);
        }
    }

    /// <summary>
    /// This read-modify-assign pattern, shared by the slider setters below, is needed because
    /// settings is read as a copy. Changing it without assigning it back would not reach the
    /// profile.
    /// </summary>
    public void SetPost()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.postExposure = postSlider.value;
        profile.colorGrading.settings = colorGradingSettings;
    }
    
    public void SetTmp()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.temperature = tmpSlider.value;
        profile.colorGrading.settings = colorGradingSettings;
    }

    public void SetTint()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.tint = tintSlider.value;
        profile.colorGrading.settings = colorGradingSettings;
    }
    
    public void SetContrast()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.contrast = contrastSlider.value;
        profile.colorGrading.settings = colorGradingSettings;
    }
    
    /// <summary>
    /// Resets every colour grading value and puts the sliders at the neutral values: 0 for offsets
    /// and shifts, and 1 for the contrast and saturation multipliers.
    /// </summary>
    public void ResetBase()
    {
        profile.colorGrading.Reset();
        postSlider.value = 0f;
        tmpSlider.value = 0f;
        tintSlider.value = 0f;
        contrastSlider.value = 1f;
        hsvSlider.value = 0f;
        satSlider.value = 1f;
    }

    public void SetHsv()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.hueShift = hsvSlider.value;
        profile.colorGrading.settings = colorGradingSettings;
    }

    public void SetSat()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.saturation = satSlider.value;
        profile.colorGrading.settings = colorGradingSettings;
    }

    /// <summary>
    /// Only hue shift and saturation are reset, to the neutral values also used in ResetBase.
    /// </summary>
    public void ResetHsv()
    {
        var colorGradingSettings = profile.colorGrading.settings;
        colorGradingSettings.basic.hueShift = 0f;
        colorGradingSettings.basic.saturation = 1f;
        profile.colorGrading.settings = colorGradingSettings;
        // The sliders are moved as well so the UI matches the profile after the reset.
        hsvSlider.value = 0f;
        satSlider.value = 1f;
    }
}
