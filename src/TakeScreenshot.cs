/*
 * On each F9 press, saves a screenshot under the first numbered name that no existing file uses.
 */
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour {
  int screenshotCount;
 
  void Update() {
    if (Input.GetKeyDown(KeyCode.F9)) {
      string name;
      do {
        screenshotCount++;
        name = "screenshot" + screenshotCount + ".png";
      } while (File.Exists(name));
      Application.CaptureScreenshot(name);
    }
  }
}
