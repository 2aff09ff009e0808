/*
 * Plays the scripted start of a run when Action is given a vehicle. It plays the door explosion
 * when blood is enabled, then launches the vehicle and holds the camera in start mode through a
 * short bullet time. After that it restores the camera, shows the start HUD and any unseen
 * tutorials, and deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class StartGameScene : MonoBehaviour
{
	public ParticleSystem doorExplosion;

	public void Action(Vehicle vhc)
	{
		StartCoroutine (DoAction (vhc));
	}
	
	IEnumerator DoAction(Vehicle vhc)
	{
        if (CGame.Instance.player.IsBloodEnabled)
        {
            doorExplosion.Play();
        }
        // Launch speed is 30% of the vehicle's maximum; for example, a max of 40 gives 12.
        vhc.vPhysics.currentSpeed = vhc.vParams.maxSpeed * 0.3f;
		vhc.vPhysics.Jump (15);
		CameraLogic.Instance.SetStartGameMode (true);
		yield return new WaitForSeconds (0.55f);
		// Waits for the bullet-time coroutine to finish before the camera leaves start mode.
		yield return StartCoroutine(Util.BulletTime (0.1f, 0.05f));
		CameraLogic.Instance.SetStartGameMode (false);    
		CameraLogic.Instance.ShakeImpulse (0.02f);
		CGame.menuLayer.SetHUDStartGame ();
	
		if (!CGame.Instance.player.IngameTutorialStart) {
			CGame.popupLayer.ShowTutorialGUI (Tutorial.eIngameID.start, Localization.Localize ("TUTORIAL_1_title"), Localization.Localize ("TUTORIAL_1_desc"));
        }

        yield return new WaitForSeconds(2.0f);
            
        // The steering tutorial appears two seconds after the start one, and each is shown only
        // while its flag is false.
        if (!CGame.Instance.player.IngameTutorialSteering) {
			CGame.popupLayer.ShowTutorialGUI (Tutorial.eIngameID.steering, Localization.Localize ("TUTORIAL_5_title"), Localization.Localize ("TUTORIAL_5_desc"));
        }

          
		// Deactivated after the last step, so the scene object is spent once Action has run.
		gameObject.SetActive (false);
	}
}
