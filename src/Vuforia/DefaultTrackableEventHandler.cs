/*
 * Shows and hides the content under an image target as tracking comes and goes, and loads a
 * scene-specific model prefab while the target is in view. Start reads the active scene, takes a
 * ColorPopUp from ARCamera in the 03_Dorothy_AR scene, and registers with the TrackableBehaviour
 * on this object. Each status change then calls OnTrackingFound or OnTrackingLost. A find enables
 * child renderers and colliders and loads the model once; a loss disables them and destroys it.
 * The instance field carries the loaded model between the two, and ColorPopUp is told of each
 * change when present.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vuforia
{
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES

        /// <summary>
        /// Set in Start from this GameObject, and every tracking method reads TrackableName from
        /// it. If the component is missing, Start skips registration and no tracking callback ever
        /// arrives.
        /// </summary>
        private TrackableBehaviour mTrackableBehaviour;

        /// <summary>
        /// Only assigned in the 03_Dorothy_AR scene. It stays null elsewhere, which turns off every
        /// ColorPopUp call below.
        /// </summary>
        private ColorPopUp m_dorotyhAR;

        /// <summary>
        /// The model loaded for the current find. It is null while the target is lost or when the
        /// scene loads no model, and that null is what makes OnTrackingFound load it again.
        /// </summary>
        private GameObject instance; // Instance of your asset;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        private void Start()
        {
            string sceneName = SceneManager.GetActiveScene().name;
            // Only the Dorothy scene needs setup here. The room cases and default leave
            // m_dorotyhAR null.
            switch (sceneName)
            {
                case "03_Dorothy_AR":
                    // Throws if no object named ARCamera exists in that scene. The component is
                    // looked up once and reused for every tracking change.
                    m_dorotyhAR = GameObject.Find("ARCamera").GetComponent<ColorPopUp>();
                    break;

                case "AR_BRoom":
                    break;

                case "AR_GRoom":
                    break;

                case "AR_BDRoom":
                    break;

                case "AR_KRoom":
                    break;

                case "AR_LRoom":
                    break;

                default:
                    break;
            }

            Debug.Log("Current Scene's name is " + sceneName);

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                // From here on the trackable calls OnTrackableStateChanged on each status change.
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        #endregion // MONOBEHAVIOUR_METHODS

        #region PUBLIC_METHODS

        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
            TrackableBehaviour.Status previousStatus,
            TrackableBehaviour.Status newStatus)
        {
            // Every other status counts as lost, so a drop from any of these three to a different
            // value hides the content.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        #endregion // PUBLIC_METHODS

        #region PRIVATE_METHODS

        private void OnTrackingFound()
        {
            // Passing true also collects components on inactive children, so content under
            // disabled objects is switched too.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            // The model is created after the enable loops, so its renderers keep the state they
            // have in the prefab. A change between found states keeps the model already loaded.
            if (instance == null)
            {
                AddInstances();
            }

            if (m_dorotyhAR != null)
            {
                // Called after AddInstances, so in the Dorothy scene the model and its material
                // slot are already set when ChangeObject receives the target name.
                m_dorotyhAR.ChangeObject(mTrackableBehaviour.TrackableName);
                m_dorotyhAR.TrackingCube(true);
            }
        }

        private void OnTrackingLost()
        {
            // Same search as in OnTrackingFound, including inactive children, so everything
            // enabled there is disabled here.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

            // The model is destroyed on every loss and reloaded on the next find, so copies never
            // pile up under the target.
            if (instance != null)
            {
                Destroy(instance);
            }

            if (m_dorotyhAR != null)
            {
                // Only the cube flag is reset on loss. ChangeObject is not called again until the
                // next find.
                m_dorotyhAR.TrackingCube(false);
            }
        }

        private void AddInstances()
        {
            // Read again here rather than cached from Start, so the prefab folder always matches
            // the scene that is active now.
            string sceneName = SceneManager.GetActiveScene().name;

            // The prefab path is a folder plus the target name: for example, a target named X in
            // AR_BRoom loads Modelings/BRoom/X. A missing prefab makes Resources.Load return null,
            // and Instantiate then fails.
            switch (sceneName)
            {
                case "03_Dorothy_AR":
                    instance = Instantiate(Resources.Load<GameObject>("Charactors/" + mTrackableBehaviour.TrackableName));
                    break;

                case "AR_BRoom":
                    instance = Instantiate(Resources.Load<GameObject>("Modelings/BRoom/" + mTrackableBehaviour.TrackableName));
                    break;

                case "AR_BDRoom":
                    // Only this room appends _A to the target name when choosing the prefab.
                    instance = Instantiate(Resources.Load<GameObject>("Modelings/BDRoom/" + mTrackableBehaviour.TrackableName + "_A"));
                    break;

                case "AR_GRoom":
                    instance = Instantiate(Resources.Load<GameObject>("Modelings/GRoom/" + mTrackableBehaviour.TrackableName));
                    break;

                case "AR_KRoom":
                    instance = Instantiate(Resources.Load<GameObject>("Modelings/KRoom/" + mTrackableBehaviour.TrackableName));
                    break;

                case "AR_LRoom":
                    instance = Instantiate(Resources.Load<GameObject>("Modelings/LRoom/" + mTrackableBehaviour.TrackableName));
                    break;

                default:
                    // Other scenes load no model.
                    return;
            }

            // assignments
            instance.transform.SetParent(transform);
            // Renamed to the target name so the object does not keep Unity's (Clone) suffix.
            instance.name = mTrackableBehaviour.TrackableName;

            // placing instances
            switch (sceneName)
            {
                case "03_Dorothy_AR":
                    instance.transform.localScale = Vector3.one * 0.16f;
                    instance.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, -180.0f, 0.0f));
                    break;
                case "AR_BRoom":
                    // Room models are shrunk to 0.005 on each axis, so a part 200 units wide
                    // becomes 1 unit relative to the target. They are then turned -90 degrees
                    // about X and 90 about Y.
                    instance.transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);
                    instance.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 90.0f, 0.0f));
                    break;
                case "AR_GRoom":
                    instance.transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);
                    instance.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 90.0f, 0.0f));
                    break;
                case "AR_KRoom":
                    instance.transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);
                    instance.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 90.0f, 0.0f));
                    break;
                case "AR_LRoom":
                    instance.transform.localScale = new Vector3(0.005f, 0.005f, 0.005f);
                    instance.transform.localRotation = Quaternion.Euler(new Vector3(-90.0f, 90.0f, 0.0f));
                    break;
                case "AR_BDRoom":
                    // Half scale and a half turn about Y. This model also gets the AniCtl
                    // controller and starts in the bd_ballet_0 state of Base Layer, so its root
                    // needs an Animator or the next lines throw.
                    instance.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    instance.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
                    instance.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("AniCtl");
                    instance.GetComponent<Animator>().Play("Base Layer.bd_ballet_0");
                    break;
                default:
                    break;
            }


            switch (sceneName)
            {
                case "03_Dorothy_AR":
                    // Here name is this target object's own name, and its characters from index 11
                    // on must form an integer. For example, a 4 after an 11-character prefix
                    // selects slot 4, while a shorter name or non-digits throw.
                    if (m_dorotyhAR.materials[int.Parse(name.Substring(11))] == null)
                    {
                        // The first load for a slot records the material of the
                        // SkinnedMeshRenderer on this object's first child's first child.
                        m_dorotyhAR.materials[int.Parse(name.Substring(11))] =
                            transform.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
                    }
                    else
                    {
                        // Later loads put the recorded material back, so what is kept in that slot
                        // survives the destroy and reload done on each loss and find.
                        transform.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().material =
                            m_dorotyhAR.materials[int.Parse(name.Substring(11))];
                    }

                    break;

                default:
                    break;
            }
        }
        #endregion // PRIVATE_METHODS
    }
}
