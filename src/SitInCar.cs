using UnityEngine;

public class SitInCar : MonoBehaviour {
    
	void Awake () {
        // Detached so it moves independently of its former parent.
        transform.SetParent(null);
	}
	
	void Update () {
        

        // The marker points to nextPoint only while the enabled car camera follows this car;
        // otherwise it marks the car itself, where the car has a marker.
        if (GetComponent<IndicateObjOnMap>() && Camera.main.transform.root.GetComponent<RCC_Camera>() && Camera.main.transform.root.GetComponent<RCC_Camera>().enabled && Camera.main.transform.root.GetComponent<RCC_Camera>().playerCar != null && Camera.main.transform.root.GetComponent<RCC_Camera>().playerCar.transform.GetInstanceID() == transform.GetInstanceID())
        {
            GetComponent<IndicateObjOnMap>().Mark.target = nextPoint;
        }
        else if (GetComponent<IndicateObjOnMap>())
        {
            GetComponent<IndicateObjOnMap>().Mark.target = transform;
        }


        // Within 5 units counts as arrival; removing this component stops repeated completion.
        if (Vector3.Distance(nextPoint.position, transform.position) < 5)
        {
            FindObjectOfType<BaseQuest>().Completed(true);
            Destroy(GetComponent<SitInCar>());
        }

    }

    public Transform nextPoint;
}
