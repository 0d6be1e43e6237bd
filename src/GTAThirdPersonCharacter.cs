using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// The body that the player and every NPC move, strike, shoot and ride a car with.
    /// </summary>
    public class GTAThirdPersonCharacter : MonoBehaviour
    {
        public float staminaParam = 1f;
        public Weapon currentWeapon;

        /// <summary>Units a second at a move of length 1.</summary>
        public float fullSpeed = 5f;
        public float meleeReach = 1.5f;
        public float fistDamage = 10f;

        public Vector3 AimTargetPos;

        private bool isStandable = true;

        public SitInCarController SitInCarController { get { return GetComponent<SitInCarController>(); } }

        public bool GetIsStandable() { return isStandable; }

        public void SetIsStandable(bool standable) { isStandable = standable; }

        /// <summary>
        /// Moves along move in this fixed step and faces that way; move's length is the share of
        /// full speed, and zero stands still.
        /// </summary>
        public void Move(Vector3 move, bool crouch, bool jump)
        {
            move.y = 0;
            if (!isStandable || move == Vector3.zero)
                return;

            transform.position += move * fullSpeed * Time.fixedDeltaTime;
            transform.LookAt(transform.position + move);
        }

        /// <summary>
        /// Melee strikes each other character within reach once, with the held weapon where there is one.
        /// </summary>
        public void Attake(TypeAttake type)
        {
            if (type != TypeAttake.Melee)
                return;

            GameObject source = currentWeapon ? currentWeapon.gameObject : gameObject;
            float damage = currentWeapon ? currentWeapon.damage : fistDamage;

            foreach (CharLife target in CharLife.charlifes.ToArray())
                if (target.gameObject != gameObject && Vector3.Distance(target.transform.position, transform.position) <= meleeReach)
                    target.Damage(damage, source);
        }

        /// <summary>
        /// Fires the held RangedWeapon once toward AimTargetPos: the first collider on that line takes the shot.
        /// </summary>
        public void Attake()
        {
            RangedWeapon weapon = currentWeapon as RangedWeapon;
            if (!weapon)
                return;

            Vector3 muzzle = weapon.transform.position;
            RaycastHit hit;
            if (Physics.Raycast(muzzle, AimTargetPos - muzzle, out hit, float.PositiveInfinity))
            {
                CharLife target = hit.collider.GetComponentInParent<CharLife>();
                if (target)
                    target.Damage(weapon.damage, weapon.gameObject);
            }
        }

        /// <summary>Each shot is a single ray, so no fire is left burning to stop.</summary>
        public void StopAttake()
        {
        }

        /// <summary>
        /// Seats this character in car, where it rides along, or with null puts it out beside the car it sits in.
        /// </summary>
        public void SitInCar(RCC_CarControllerV3 car)
        {
            SitInCarController seat = SitInCarController ?? gameObject.AddComponent<SitInCarController>();
            RCC_CarControllerV3 vehicle = car ? car : seat.Vehicle;
            if (!vehicle)
                return;

            seat.Vehicle = car;
            transform.SetParent(car ? car.transform : null);

            if (car)
            {
                transform.position = car.transform.position;
                TrafficEventMaster.Instance.GetInTheCar(GetComponent<CharLife>(), car.GetComponent<CarLife>());
            }
            else
            {
                transform.position = vehicle.transform.position + vehicle.transform.right * 2f;
                TrafficEventMaster.Instance.GetOutTheCar(GetComponent<CharLife>(), vehicle.GetComponent<CarLife>());
            }
        }
    }
}
