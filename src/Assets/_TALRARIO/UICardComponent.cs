/*
 * Animates one card toward a target position, scale and rotation, easing a little each frame.
 * Other code only sets the targets (TargetPosition, targetScale, frontVisible or targetRotation)
 * and this component's Update does the movement. Clicks and arrivals are reported through static
 * events shared by every card, so one subscriber hears all cards.
 */
using UnityEngine;

namespace Talrario
{
    public class UICardComponent : MonoBehaviour
    {
        public delegate void CardClickDelegate(UICardComponent card);
        /// <summary>
        /// Subscribers receive the clicked card; the event is static, so it fires for every card
        /// instance.
        /// </summary>
        public static event CardClickDelegate OnCardClick;

        public delegate void CardReachedTargetDelegate();
        /// <summary>
        /// Carries no argument, so listeners cannot tell which card arrived.
        /// </summary>
        public static event CardReachedTargetDelegate OnCardReachedTarget;

        /// <summary>
        /// Maximum SmoothDamp speed in units per second, shared by the position and scale easing.
        /// </summary>
        static float MOVEMENT_SPEED = 50f;
        /// <summary>
        /// Slerp fraction per frame: each frame covers 20% of the remaining angle, so flip speed
        /// depends on frame rate.
        /// </summary>
        static float FLIP_SPEED = 0.2f;

        public static Quaternion FRONT_VISIBLE = Quaternion.Euler(-90, 0, 0);
        public static Quaternion FRONT_HIDDEN = Quaternion.Euler(-90, 180, 0);

        public bool frontVisible = true;
        /// <summary>
        /// Stays -1 until a deck assigns the card an index.
        /// </summary>
        public int positionInDeck = -1;
        /// <summary>
        /// False while an arrival event is still owed for the latest TargetPosition.
        /// </summary>
        public bool cardReachedTarget = true;
        /// <summary>
        /// When set, it overrides the face-up or face-down rotation chosen by frontVisible.
        /// </summary>
        public Quaternion? targetRotation;

        Vector3 targetPosition = Vector3.zero;
        public Vector3 TargetPosition
        {
            get { return targetPosition; }
            // Any assignment, even of the same position, sets an arrival event to fire again.
            set
            {
                targetPosition = value;
                cardReachedTarget = false;
            }
        }
        public Vector3 targetScale = Vector3.one;

        public UIDeckComponent currentDeck;

        Vector3 positionVelocity;
        Vector3 scaleVelocity;

        void Awake()
        {
            // Zero serves as the "unset" marker, so a target of exactly the origin is also
            // replaced by the current position.
            if (targetPosition == Vector3.zero)
            {
                targetPosition = transform.position;
            }
            if (targetScale == Vector3.zero)
            {
                targetScale = transform.localScale;
            }

            // Makes every child sprite fully transparent by zeroing its alpha.
            foreach (SpriteRenderer sprite in getSprites())
            {
                sprite.color = new Color(1, 1, 1, 0);
            }
        }

        void Start()
        {
            
        }

        /// <summary>
        /// Unity calls this on a click only if the object has a collider.
        /// </summary>
        public void OnMouseDown()
        {
            if (OnCardClick != null)
            {
                OnCardClick(this);
            }
        }

        /// <summary>
        /// Snaps only the position; scale and rotation keep easing, and any pending arrival event
        /// fires on the next Update because the distance is then 0.
        /// </summary>
        public void JumpToTargetPosition()
        {
            this.transform.position = targetPosition;
        }

        void Update()
        {
            //smooth dampen card towards target
            var newPosition = Vector3.SmoothDamp(transform.position, targetPosition, ref positionVelocity, 0.1f, MOVEMENT_SPEED);
            // Z jumps straight to the target and only x and y are eased.
            newPosition.z = targetPosition.z; //override our z movement to prevent cards flipping around each other
            transform.position = newPosition;

            //dectect if we have reached our target and call a callback if set
            if (!cardReachedTarget && Vector3.Distance(transform.position, targetPosition) < 1f)
            {
                cardReachedTarget = true;
                if (OnCardReachedTarget != null)
                {
                    OnCardReachedTarget();
                }
            }

            transform.localScale = Vector3.SmoothDamp(transform.localScale, targetScale, ref scaleVelocity, 0.1f, MOVEMENT_SPEED);

            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                targetRotation ?? (frontVisible ? FRONT_VISIBLE : FRONT_HIDDEN),
                FLIP_SPEED);
        }

        SpriteRenderer[] getSprites()
        {
            return GetComponentsInChildren<SpriteRenderer>();
        }
    }
}
