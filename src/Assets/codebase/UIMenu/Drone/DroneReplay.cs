/*
 * Starts a replay by finding the scene manager object by name and calling PlayReplay on its
 * BaseScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DroneReplay : MonoBehaviour
{
  public DroneReplay()
  {

  }

  public void WatchReplay()
  {
    BaseScene bScene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
    bScene.PlayReplay();
  }
}
