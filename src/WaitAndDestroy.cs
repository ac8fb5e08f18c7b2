/*
 * After waitTime seconds, optionally fades every child renderer out through a private copy of
 * fadeMaterial over fadeTime seconds, then destroys the object. Run starts the sequence, and Start
 * calls it when runOnStart is set.
 */
using UnityEngine;
using System.Collections;

public class WaitAndDestroy : MonoBehaviour {

	[SerializeField] Material fadeMaterial;
	Material fadeMaterialInstance;
	[SerializeField] bool runOnStart = true;
	[SerializeField] float waitTime = 1f;
	[SerializeField] float fadeTime = 1f;
	 
	// Use this for initialization
	void Start() {
		if(fadeMaterial != null){
			// The copy keeps alpha changes off the shared material asset.
			fadeMaterialInstance = new Material(fadeMaterial);
		}
		if(runOnStart){
			Run();
		}
	}
	
	public void Run(){
		StartCoroutine(DoRun());
	}
	
	IEnumerator DoRun() {
		yield return new WaitForSeconds(waitTime);
		if(fadeMaterialInstance != null){
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>()) {
				renderer.material = fadeMaterialInstance;
			}
			Timer t = new Timer(fadeTime);
			while(t){
				var matColor = fadeMaterialInstance.color;
				// Alpha falls as progress rises: at progress 0.25, alpha is 0.75.
				matColor.a = 1-t.progress;
				fadeMaterialInstance.color = matColor;
				yield return null;
			}
		}
		Destroy(gameObject);
	}

	void OnDestroy() {
		// The copy belongs to this object alone and goes with it.
		Destroy(fadeMaterialInstance);
	}
	
}
