/*
 * Drives the game camera in FixedUpdate through one of four modes, checked in order. These are a
 * fixed start-game view, a cinematic view, a follow view while the vehicle is alive or out of
 * fuel, and a side view of the wreck after it dies. AttachToVehicle must be called first; until
 * then FixedUpdate returns at once. The Set methods switch modes and arm a short blend from the
 * last pos and rot. Update feeds an engine-RPM term into the follow distance, and ShakeImpulse
 * builds up a shake that decays over time.
 */
using UnityEngine;
 
public class CameraLogic : MonoBehaviour
{
    public static CameraLogic Instance;

    public MonoBehaviour beastModeScript;

    private Transform tr;

    private Vehicle vehicle;
    private float shake_intensity;

    private Vector3 vhcCamOffset;
    private float vhcCamAngle;

    private Quaternion defaultRot;
    private Quaternion beastmodeRot;

    private Vector3 pos;
    private Quaternion rot;

    /// <summary>
    /// Target field of view, which the camera eases toward on every physics step of the follow
    /// view.
    /// </summary>
    private float fov_need = 50;

    private float posRelX;

    private bool beast_mode;
    private bool startgame_mode;
    private bool cinematic_mode;

    private bool changeToNormal;
    private bool changeToNormal_onlyRotation;
    private float changeToNormal_t;
    private Vector3 changeToNormal_fromPos;
    private Quaternion changeToNormal_fromRot;

    private Transform focusObject;

    private bool cinematic_isFollowCar;

    /// <summary>
    /// rpmDistanceNeed is the negative engine RPM set in Update, and rpmDistance eases toward it as
    /// an extra z offset, so higher RPM pulls the camera back.
    /// </summary>
    private float rpmDistanceNeed;
    private float rpmDistance;

    private float lastRPM;
    private float rpmChange;
  
    private void Awake()
    {
        Instance = this;
        tr = transform;

        if (CGame.Instance != null && CGame.Instance.player != null)
        {
            // Lower quality settings shorten the far clip plane. Without a game instance or player
            // it defaults to 200.
            switch (CGame.Instance.player.Quality)
            {
                case GfxSettings.eQualityDetail.low:
                    camera.farClipPlane = 100;
                    break;
                case GfxSettings.eQualityDetail.medium:
                    camera.farClipPlane = 150;
                    break;
                case GfxSettings.eQualityDetail.high:
                    camera.farClipPlane = 200;
                    break;
            }
        }
        else
            camera.farClipPlane = 200;       
    }


    public void AttachToVehicle(Vehicle v)
    {
        vehicle = v;
        vhcCamOffset = vehicle.vParams.cameraOffset;
        vhcCamAngle = vehicle.vParams.cameraAngle;
        // Beast mode uses 30 percent of the vehicle's camera pitch.
        defaultRot = Quaternion.Euler(vhcCamAngle, 0, 0);
        beastmodeRot = Quaternion.Euler(vhcCamAngle * 0.3f, 0, 0);
    } 

    public void ShakeImpulse(float intensity)
    {
        // Impulses are ignored once the vehicle is nearly destroyed or out of fuel. Taking the
        // maximum means a weaker impulse never cuts short a stronger shake.
        if (vehicle.Life <= 0.1f || vehicle.Fuel < 0.1f)
            return;

        shake_intensity = Mathf.Max(shake_intensity, intensity);

    }

    public void SetBeastMode(bool b)
    {
        beast_mode = b;
        if (beastModeScript != null)
            beastModeScript.enabled = beast_mode;
    }

    public void SetStartGameMode(bool b)
    {
        startgame_mode = b;

        // Leaving start-game mode arms a blend from the last start position and rotation to the
        // follow view.
        if (!b)
        {
            changeToNormal = true;
            changeToNormal_t = 0;
            changeToNormal_fromPos = pos;
            changeToNormal_fromRot = rot;
        }
    }

    public void SetCinematicView(bool enable,GameObject camPos, bool isFollowCar)
    {
        if (enable)
        {
            cinematic_mode = true;

            cinematic_isFollowCar = isFollowCar;

            // Cinematic mode narrows the view to 30 degrees and snaps to camPos. A following
            // camera leaves its rotation to the LookAt in FixedUpdate.
            camera.fieldOfView = 30;

            if (camPos != null)
            {
                Vector3 p = camPos.transform.position;
                tr.position = p;
                pos = p;

                if (!cinematic_isFollowCar)
                    tr.rotation = camPos.transform.rotation;
            }
        }
        else
        {
            cinematic_mode = false;
            changeToNormal = true;
            changeToNormal_t = 0;
            changeToNormal_fromPos = pos;
            changeToNormal_fromRot = rot;
        }
    }
    public void SetInAir(bool b)
    {
    }

    public void FocusOnObject(Transform obj)
    {
        focusObject = obj;
    }

    public void ClearFocus()
    {
        focusObject = null;
        // Only the rotation blends back; the position follows pos directly until the blend ends.
        changeToNormal_onlyRotation = true;
        changeToNormal_t = 0;
        changeToNormal_fromRot = rot;
    }

    private void Update()
    {
        // Reads the RPM of the game mode's vehicle rather than the attached one. lastRPM only
        // moves when the change exceeds 0.05.
        float rpm = Gamelogic.GameMode().vehicle.vPhysics.vSound.GetRPM();
        rpmChange = rpm - lastRPM;

        if (Mathf.Abs(rpmChange) > 0.05f)
            lastRPM = rpm;

        rpmDistanceNeed = rpm * -1;
    }

    private void FixedUpdate()
    {
        if (vehicle == null)
            return;

        if (startgame_mode)
        {
            pos = new Vector3(0,0.5f,0);
            rot = Quaternion.Euler(-15,0,0);
            camera.fieldOfView = 45;
            tr.position = pos;
            tr.rotation = rot;
        }
        else
        if (cinematic_mode)
        {
            // A following cinematic camera stays where it was placed and aims one unit above and
            // one unit ahead of the vehicle.
            if (cinematic_isFollowCar)
            {
                Vector3 p = vehicle.transform.position;
                p.y += 1;
                p.z += 1;
                tr.LookAt(p);              
                rot = tr.rotation;
            }
        }
        else
        if (vehicle.GetAlive || vehicle.Fuel <= 0.1f)
        {
            float speed = vehicle.GetActive ? vehicle.rigidbody.velocity.sqrMagnitude : 0;
            // The follow view starts at 40 degrees, widened by 15 percent in beast mode. The
            // camera x then eases toward a fraction of the vehicle's x: 0.85 in tunnels and 0.6
            // elsewhere, so a vehicle at x 4 is followed at 3.4 or 2.4.
            fov_need = 40;
            if (beast_mode)
                fov_need *= 1.15f;			

            // TUNNEL START
			if (Gamelogic.Instance.gameMode.roadGenerator.GetCurrentRoadType() == Road.eType.tunnel)
				posRelX = Mathf.Lerp(posRelX, vehicle.transform.position.x  * 0.85f, Time.fixedDeltaTime * 7f);
			else
				posRelX = Mathf.Lerp(posRelX, vehicle.transform.position.x  * 0.6f, Time.fixedDeltaTime * 7f);
            // TUNNEL END

			rpmDistance += (rpmDistanceNeed - rpmDistance) * Time.fixedDeltaTime * 10f;

            // Beast mode sits closer, at 60 percent of the height offset and 70 percent of the
            // depth offset, and ignores the RPM distance.
            if (!beast_mode)
                pos = new Vector3 (posRelX, vehicle.transform.position.y + vhcCamOffset.y, vehicle.transform.position.z + vhcCamOffset.z + rpmDistance);
            else
                pos = new Vector3 (posRelX, vehicle.transform.position.y + vhcCamOffset.y * 0.6f, vehicle.transform.position.z + vhcCamOffset.z* 0.7f);
                
            // The camera never drops below a height of 2.
            pos.y = Mathf.Max(pos.y, 2);          

            if (focusObject != null)
            {
                // A focus object takes over the aim and narrows the view by 15 percent. The camera
                // turns toward it by slerping from its current rotation.
                rot = Quaternion.LookRotation(focusObject.position - pos, Vector3.up);
                fov_need *= 0.85f;
                rot = Quaternion.Slerp(transform.rotation, rot, Time.fixedDeltaTime * 5);
            } else
                rot = !beast_mode ? defaultRot : beastmodeRot;


            // Squared speed drives the per-step impulse. At 30 m/s it is 900, giving 0.002 + 900 ×
            // 0.00000005 = 0.002045. Beast mode always uses 0.005.
            ShakeImpulse(!beast_mode ? 0.002f + speed * 0.00000005f : 0.005f);

            if (shake_intensity > 0)
            {
                // The shake decays by 0.1 per second and offsets the position within a sphere of
                // that radius. The rotation components are jittered by the same amount, the z
                // component three times as much.
                shake_intensity -= Time.fixedDeltaTime * 0.1f;
                if (shake_intensity < 0)
                    shake_intensity = 0;

                pos += Random.insideUnitSphere * shake_intensity;

                rot = new Quaternion(rot.x + Random.Range(-shake_intensity, shake_intensity),
                                     rot.y + Random.Range(-shake_intensity, shake_intensity),
                                     rot.z + Random.Range(-shake_intensity, shake_intensity) * 3,
                                     rot.w + Random.Range(-shake_intensity, shake_intensity));
            }
            
            if (changeToNormal || changeToNormal_onlyRotation)
            {
                // The blend advances by 3 per second, so it completes in about a third of a second
                // and then clears both flags.
                changeToNormal_t += Time.fixedDeltaTime * 3f;
                
                if (!changeToNormal_onlyRotation)
                    tr.position = Vector3.Lerp(changeToNormal_fromPos, pos, changeToNormal_t);
                else
                    tr.position = pos;

                tr.rotation = Quaternion.Lerp(changeToNormal_fromRot, rot, changeToNormal_t);

                if (changeToNormal_t >= 1)
                {
                    changeToNormal = false;
                    changeToNormal_onlyRotation = false;
                }
            }
            else
            {
                // Outside a blend, the transform closes a large share of the gap each step instead
                // of snapping.
                tr.position = Vector3.Lerp(tr.position, pos, Time.deltaTime * 20);
                tr.rotation = Quaternion.Lerp(tr.rotation, rot, Time.deltaTime * 20);
            }

            // The field of view closes its gap to fov_need at a rate of 4 per second.
            camera.fieldOfView += (fov_need - camera.fieldOfView) * Time.fixedDeltaTime * 4;
        }
        else
        if (!vehicle.GetAlive && vehicle.Life <= 0.1f)
        {
            pos = vehicle.transform.position;
            // Places the camera on the opposite side of the road, at least 3 units from the
            // centre. For example, x 1 becomes -3, x -2 becomes 3 and x 4 becomes -4, and the
            // result is then clamped to ±5.
            if (Mathf.Abs(pos.x) < 3)
                pos.x = 3 * -Mathf.Sign(pos.x);
            else
                pos.x *= -1;

            Ray r = new Ray(pos + Vector3.up * 2, Vector3.down);
            RaycastHit hit;
            // The ray starts 2 units above the camera point to find the ground. If it hits
            // nothing, hit keeps its default point and the height becomes 1.5.
            Physics.Raycast(r, out hit);

            pos.x = Mathf.Clamp(pos.x, -5f, 5f);
            pos.y = hit.point.y + 1.5f;
            pos.z -= 1.5f;

            
            camera.fieldOfView = 60;

            Vector3 p = vehicle.transform.position;
            // The wreck is viewed from 1.5 units behind, and the camera aims 1.5 units ahead of
            // the vehicle's position.
            p.z += 1.5f;

            tr.position = pos;
            tr.LookAt(p);
        }
    }
}
