/*
 * Publishes itself as a static instance in Awake and holds a camera reference; Start and Update
 * are empty.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;

public class ManagerCamera : MonoBehaviour
{
    public static ManagerCamera instance;

    public Camera refCamera;


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
