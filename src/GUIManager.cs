/*
 * Slides UI pages in and out, and keeps a bottom banner ad shown or hidden to match the app's ad
 * setting. A page's change request reaches ChangePage through its OnChangePage event. ChangePage
 * finds or clones the target page, and PrepareForAnimation places it off screen. Update then runs
 * Animate each frame until the new page reaches the old page's place. Input stays blocked from the
 * start of a slide until it finishes, and a failed ad load is retried on the next page change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GUIManager : MonoBehaviour
{
    public GameObject inputBlock;

    public Transform pagesHolder;
    public Page startPage;

    public int animationSpeed;

    Page currentPage;
    Page nextPage;

    /// <summary>
    /// adsError is set when the banner fails to load and cleared when it loads; while it is set,
    /// ChangePage retries loading.
    /// </summary>
    bool animate, adsError;

    Vector2 nextPageDestination;
    Vector2 currentPageDestination;

    int screenWidth, counter;

    private GoogleMobileAds.Api.BannerView bannerView;
    // Use this for initialization
    void Start()
    {
        App.instance.OnAddStateChanged += ChangeAddState;
        currentPage = startPage;
        currentPage.isLoaded = true;

        adsError = false;
        counter = 0;
        AssignEvents();
        RequestBanner();
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        // Create a smart banner at the bottom of the screen.
        bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
        // Register ads events
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;

        // Load a banner ad.
        LoadAd();
    }

    /// <summary>
    /// Each load is followed at once by a show or hide based on the ad setting; HandleOnAdLoaded
    /// applies the same choice when the ad arrives.
    /// </summary>
    public void LoadAd()
    {
        // Create a banner ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
        .Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);

        if (App.instance.GetAddsState())
            bannerView.Show();
        else
            bannerView.Hide();
    }

    public void HandleAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        adsError = true;
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        adsError = false;
        if (App.instance.GetAddsState())
            bannerView.Show();
        else
            bannerView.Hide();
    }

    void ChangeAddState(bool addState)
    {
        if (addState)
            bannerView.Show();
        else
            bannerView.Hide();
    }

    // Update is called once per frame
    void Update()
    {
        if (animate)
        {
            Animate();
        }
    }

    void ChangePage(string pageName, AnimationDirection animationDirection)
    {

        // Retry a banner that failed to load earlier, once per page change until a load succeeds.
        if (adsError)
            LoadAd();

        // When the target is the page already shown, a copy is made so the two can slide past each
        // other; DisablePage later destroys the old one, because two objects then share the name.
        if (currentPage.gameObject.name == pageName)
        {
            nextPage = Instantiate(currentPage, transform);
            nextPage.RemoveAllEvents();
            nextPage.transform.SetParent(pagesHolder);
            // With other pages present, the clone is moved two places earlier among pagesHolder's
            // children, which changes its UI draw order relative to them.
            if (pagesHolder.childCount > 1)
                nextPage.transform.SetSiblingIndex(nextPage.transform.GetSiblingIndex() - 2);
            nextPage.gameObject.name = pageName;
        }
        else
        {
            GameObject foundPage = FindPage(pageName);
            if (foundPage != null)
            {
                nextPage = foundPage.GetComponent<Page>();
                nextPage.RemoveAllEvents();
            }
            else
            {
                Debug.Log(pageName + " nie istnieje");
            }
        }

        if (nextPage != null)
        {
            nextPage.isLoaded = false;
            nextPage.SetPreviousPage(currentPage.name);
            currentPage.isLoaded = false;
            PrepareForAnimation(animationDirection);
            animate = true;
        }
    }

    /// <summary>
    /// The incoming page ends where the current page is and starts on the side opposite to where
    /// the current page leaves. Example, current x = 540 with RIGHT: the current page heads for
    /// 1620 and the next page starts at -540; otherwise the current page heads for -540 and the
    /// next starts at 1620.
    /// </summary>
    void PrepareForAnimation(AnimationDirection animationDirection)
    {
        inputBlock.SetActive(true);

        screenWidth = Screen.width;

        Vector3 position = currentPage.transform.position;
        nextPageDestination = new Vector2(position.x, nextPage.transform.position.y);

        if (animationDirection == AnimationDirection.RIGHT)
        {
            currentPageDestination = new Vector2(position.x * 3, position.y);
            position.x = position.x * -1;

        }
        else
        {
            currentPageDestination = new Vector2(position.x * -1, position.y);
            position.x = position.x * 3;
        }


        position.y = nextPage.transform.position.y;
        nextPage.transform.position = position;
        nextPage.gameObject.SetActive(true);
    }

    void Animate()
    {
        if (Mathf.Abs(nextPageDestination.x - nextPage.transform.position.x) > 0.1)
        {
            // Both pages move the same distance per frame, animationSpeed × frame time × screen
            // width; speed 2 at 0.016 s on a 1080-pixel screen moves about 34.6 units.
            Vector2 nextPagePosition = Vector2.MoveTowards(nextPage.transform.position, nextPageDestination, animationSpeed * Time.deltaTime * screenWidth);
            Vector2 currentPagePosition = Vector2.MoveTowards(currentPage.transform.position, currentPageDestination, animationSpeed * Time.deltaTime * screenWidth);
            nextPage.transform.position = nextPagePosition;
            currentPage.transform.position = currentPagePosition;
        }
        else
        {
            // The order matters here: events leave the old page before it is disabled or
            // destroyed, and only then does the new page become current and get subscribed.
            animate = false;
            nextPage.transform.position = nextPageDestination;
            UnassignEvents();
            DisablePage();
            currentPage = nextPage;
            AssignEvents();
            inputBlock.SetActive(false);
            currentPage.isLoaded = true;
        }
    }

    public IEnumerable<Transform> FindChildObjects(string name)
    {
        var children = transform.GetComponentsInChildren<Transform>(true);
        return from child in children
               where child.name.Equals(name)
               select child;
    }

    /// <summary>
    /// More than one object with the current page's name means the page was cloned, so this
    /// instance is destroyed; otherwise it is only hidden so it can be reused.
    /// </summary>
    public void DisablePage()
    {
        var childQuery = FindChildObjects(currentPage.name);
        if (childQuery.Count() > 1)
            Destroy(currentPage.gameObject);
        else
            currentPage.gameObject.SetActive(false);
    }

    public GameObject FindPage(string name)
    {
        var childQuery = FindChildObjects(name);
        if (childQuery.Count() > 0)
            return childQuery.ElementAt(0).gameObject;
        else
            return null;

    }

    void AssignEvents()
    {
        currentPage.OnChangePage += ChangePage;
    }

    void UnassignEvents()
    {
        currentPage.RemoveAllEvents();
    }

}
