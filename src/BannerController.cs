using System.Xml.Serialization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fills the stadium ad boards from an XML list of image URLs and reloads the list every
/// seconsBetweenLoads seconds.
/// </summary>
public class BannerController : MonoBehaviour {
    
    public string bannerXmlLocation;
    public int seconsBetweenLoads;

    private List<GameObject> _topBanners;
    private List<GameObject> _bottomBanners;
    private List<GameObject> _leftBanners;
    private List<GameObject> _rightBanners;
    private List<Texture> _loadedTextures = new List<Texture>();

    // Use this for initialization
    void Start() {
        _topBanners = GetBannerObjects("Top");
        _bottomBanners = GetBannerObjects("Bottom");
        _leftBanners = GetBannerObjects("Left");
        _rightBanners = GetBannerObjects("Right");

        StartCoroutine(LoadBanners());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Expects a child with this name holding the boards in order. The order matters because URL i
    /// goes to board i.
    /// </summary>
    List<GameObject> GetBannerObjects(string childName)
    {
        List<GameObject> bannerObjects = new List<GameObject>();
        // If the child is missing this returns null and the next line throws.
        Transform bannersTransform = transform.FindChild(childName);

        for (int i = 0; i < bannersTransform.childCount; i++)
        {
            bannerObjects.Add(bannersTransform.GetChild(i).gameObject);
        }
        return bannerObjects;
    }

    IEnumerator LoadBanners()
    {
        // The download finishes before the loop continues. The next reload is scheduled first, so
        // an empty or unreadable result skips the banners but not the reload.
        WWW www = new WWW(bannerXmlLocation);

        yield return www;
        StartCoroutine(WaitAndReload());

        if (!string.IsNullOrEmpty(www.text))
        {
            BannerInfo bannerInfo = null;
            using (System.IO.StringReader reader = new System.IO.StringReader(www.text))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BannerInfo));
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                // A null resolver stops the XML reader from fetching external entities or DTDs
                // named in the downloaded file.
                settings.XmlResolver = null;
                bannerInfo = serializer.Deserialize(System.Xml.XmlReader.Create(reader, settings)) as BannerInfo;
            }

            // The four sides load in parallel as separate coroutines.
            StartCoroutine(LoadBanners(_topBanners, bannerInfo.top));
            StartCoroutine(LoadBanners(_bottomBanners, bannerInfo.bottom));
            StartCoroutine(LoadBanners(_leftBanners, bannerInfo.left));
            StartCoroutine(LoadBanners(_rightBanners, bannerInfo.right));
        }
    }

    /// <summary>
    /// Each side's list can hold at most as many URLs as there are boards on that side. A failed
    /// image leaves its board unchanged.
    /// </summary>
    IEnumerator LoadBanners(List<GameObject> bannerObjects, List<string> urls)
    {
        for (int i = 0; i < urls.Count; i++)
        {
            WWW www = new WWW(urls[i]);
            yield return www;

            // Each read of www.texture makes a new texture, so it is read once.
            Texture2D texture = www.texture;
            if (texture != null)
            {
                LoadBanner(bannerObjects[i], texture);
            }
        }
    }

    /// <summary>
    /// LoadBanners and WaitAndReload start each other in turn, so the refresh repeats for as long
    /// as the object is active.
    /// </summary>
    IEnumerator WaitAndReload()
    {
        yield return new WaitForSeconds(seconsBetweenLoads);
        StartCoroutine(LoadBanners());
    }


    void LoadBanner(GameObject bannerObject, Texture2D texture)
    {
        Debug.Log("Load Banner");
        // Each board needs a child named "Plane" carrying the MeshRenderer.
        GameObject textureObject = bannerObject.transform.FindChild("Plane").gameObject;
        // Reading .material gives this renderer its own material instance, so other boards sharing
        // the material are untouched. A texture that an earlier load gave the board is freed.
        Material material = textureObject.GetComponent<MeshRenderer>().material;
        if (_loadedTextures.Remove(material.mainTexture))
        {
            Destroy(material.mainTexture);
        }
        material.mainTexture = texture;
        _loadedTextures.Add(texture);
    }

    /// <summary>
    /// This is the shape XmlSerializer maps the downloaded XML onto, with one list of image URLs
    /// per side.
    /// </summary>
    public class BannerInfo
    {
        public List<string> top;
        public List<string> bottom;
        public List<string> left;
        public List<string> right;
    }
}
