/*
 * Serializable data classes that JsonUtility fills from the offer JSON by matching public field
 * names to JSON keys.
 */
using System;
using UnityEngine;

[Serializable]
public class TransferFlowAd
{
    public AdContent[] offers;
}

[Serializable]
public class AdContent
{
    public int id;
    /// <summary>
    /// weight drives the weighted pick in AdContentManager; pkg is checked for installation, and
    /// link is opened in the market.
    /// </summary>
    public int weight;
    public int priority;
    public int appId;
    public int adType;
    public string pkg;
    public string iconUrl;
    public string videoUrl;
    public string imgUrl;
    public string indexImgUrl;
    public string title;
    public string desc;
    public string callToAction;
    public string link;
}
