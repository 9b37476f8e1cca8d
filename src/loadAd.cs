/*
 * Shows a banner advert in a UITexture and opens its store link when clicked. On enable and on
 * start it requests a banner, medium when banner is set and smallest otherwise. Update copies any
 * new texture and URL from MoreGamersListener. visitStore opens that link and requests another
 * banner.
 */
using UnityEngine;
using System.Collections;
using MG.Utils;
using MG.Enums;
using MG.Events;


public class loadAd : MonoBehaviour
{

    public UITexture AdvertTexture;
    private GameObject IASObject;
    private string StoreLink;
    private bool IsReceivingAds;
    public bool banner;

    void OnEnable()
    {
        if (!banner)
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize.smallestBanner);
        }
        else
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize.mediumBanner);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (!banner)
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize.smallestBanner);
        }
        else
        {
            Singleton<MoreGamers>.Instance.banner(BannerSize.mediumBanner);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing against the texture already shown limits the assignment to frames where a
        // different banner has arrived.
        if ((MoreGamersListener.m_bannerTexture != null) && (MoreGamersListener.m_bannerTexture != AdvertTexture.mainTexture))
        {
           
            AdvertTexture.mainTexture = MoreGamersListener.m_bannerTexture;
           
           StoreLink= MoreGamersListener.m_URLToOpen;


        }
    }

    void IAS_OnAdReceived(object sender, EventBannerArgs e)
    {

        // Takes an image only if it has this width and IsReceivingAds is set, then clears the flag
        // so each request yields one image.
        if (e.Image.width == 450 && IsReceivingAds)
        {
            AdvertTexture.GetComponent<UITexture>().mainTexture = e.Image;
            StoreLink = e.ClickURL;

            IsReceivingAds = false;
        }

    }

    void FixedUpdate()
    {
    }

    public void visitStore()
    {
        if (StoreLink != null)
        {
            Application.OpenURL(StoreLink);


            IsReceivingAds = true;

            Singleton<MoreGamers>.Instance.banner(BannerSize.smallestBanner);

        }
    }

    IEnumerator RandomTimeForAdvert()
    {
        yield return new WaitForSeconds(Random.Range(0.2f, 2f));
        IsReceivingAds = true;

        Singleton<MoreGamers>.Instance.banner(BannerSize.smallestBanner);
    }




}
