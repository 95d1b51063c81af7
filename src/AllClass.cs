/*
 * Declares plain data types: resource paths and a type index for a new face, an effect's paths,
 * transform values and index, and a delegate for touch events.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 变换新造型所用的路径
/// </summary>
public struct NewFacePath
{
    public string faceIcon;
    public string ear;
    public string eye;
    public string nose;
    public string face;
    public int typeIndex;
}

public struct SupriseEffectInfo
{
    public string effectPath;//实际使用的特效路径
    public string oriEffectPath;//原始配置的特效路径
    public string customHeadPath;//自定义连接装饰的路径
    public Vector3 scale;
    public Vector3 pos;
    public Vector3 rotate;
    public int index;
}
public delegate void TouchEventHandler(TouchEventArgs args);
