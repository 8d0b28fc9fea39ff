/*
 * Init logs an error-level message and sets a flag, and the pause handler checks that flag before
 * its empty guarded block.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalParserInitialize
{
    /// <summary>
    /// Stays false until Init runs, and nothing here resets it.
    /// </summary>
    private bool isInit;

    public LocalParserInitialize()
    {
    }

    private void Awake()
    {
    }

    private void Start()
    {
    }

    public void Init()
    {
        Debug.LogError("Init 15 LocalParserInitialize");
        isInit = true;
    }


    private void Update()
    {
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isInit)
        {
        }
    }
}
