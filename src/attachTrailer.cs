using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class attachTrailer : MonoBehaviour {

 	private CharacterJoint trailerJoint;
	public Transform trailerModel;
	public bool isAttached;
	public GameObject support;
	public GameObject attachPointTrailer;
	public GameObject midPoint;
	public GameObject trailerPlace;
	public GameObject mainCam;
	
	//add joint to trailer
 	public virtual IEnumerator  OnTriggerEnter ( Collider other  ){
		if (other.tag == "Trailer") {
			if(isAttached == false){
				isAttached = true;
				
				//let trailer move freely
				trailerModel.GetComponent<Rigidbody>().isKinematic = false;
				
				//destroy arrow image
				Destroy(trailerPlace);
				
				//disable trailer dolly
				support.SetActive(false);

				//if not attached add joint to trailer
				//character Joints are limited according to any arbitrary direction.
				//Most commonly they are used for ragdoll effects. 
				trailerJoint = gameObject.AddComponent <CharacterJoint>();
				trailerJoint.connectedBody = trailerModel.GetComponent<Rigidbody>();
				trailerJoint.connectedAnchor = attachPointTrailer.transform.position;
				
				//joint bounds
				SoftJointLimit swing1 = trailerJoint.swing1Limit;
				swing1.limit = 177;
				trailerJoint.swing1Limit = swing1;
				SoftJointLimit swing2 = trailerJoint.swing2Limit;
				swing2.limit = 177;
				trailerJoint.swing2Limit = swing2;
				
				//play sound
				GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, 1.0f);
				
				//shift camera rotation point because car changes size
				Vector3 midPosition = midPoint.transform.localPosition;
				// Moves the camera pivot 4.5 units back along local z to centre on the longer rig.
				midPosition.z = midPoint.transform.localPosition.z - 4.5f;
				midPoint.transform.localPosition = midPosition;
				
				//set camera rotation distance fixed when trailer is attached
				mainCam.GetComponent<cameraRotation>().distance = 15;
				// Equal min and max lock the camera distance at 17 while towing.
				mainCam.GetComponent<cameraRotation>().min = 17;
				mainCam.GetComponent<cameraRotation>().max = 17;

				//remove sound
				yield return new WaitForSeconds(1);
				Destroy(GetComponent<AudioSource>());
			}
		}
	}

}
