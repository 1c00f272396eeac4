/*
 * Loads the channel settings, shows or hides the channel icon from the loaded agent id, then opens
 * the "AppStarter" scene. Runs once on the splash screen.
 */
using System;
using System.Runtime.CompilerServices;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlatformFlashManager : MonoBehaviour
{
    public Image imgAgentIcon;

    // Use this for initialization
    void Awake()
    {
        // Settings must load first because setAgentIcon reads AgentId from them.
        AgentConfig.Instance.load();
        setAgentIcon();
    }

    void setAgentIcon(){
        Sprite sprite = null;
        switch (AgentConfig.Instance.AgentId){
            case "10000005":
                break;
            case "10000010":
                break;
        }

        // With no sprite chosen for the agent id, the icon object is deactivated instead of
        // showing an empty image.
        if(null != sprite){
            imgAgentIcon.sprite = sprite;
            imgAgentIcon.SetNativeSize();
            imgAgentIcon.gameObject.SetActive(true);
        } else {
            imgAgentIcon.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    async void Start()
    {
        await SceneManager.LoadSceneAsync("AppStarter");
    }
}
