/*
 * Controls a weapon trail and a material shader swap based on the Animator's current state. Each
 * FixedUpdate picks a routine by the GameObject's name. That routine reads the "Jump" or "Pose"
 * state and its normalizedTime, then sets the animator speed, starts or clears the trail, and
 * switches trailMaterial between two shaders. LateUpdate then gives the trail timestamps spaced
 * within the frame and updates it once per frame. Objects with any other name get no state
 * handling, but the LateUpdate sampling still runs.
 */
using UnityEngine;

public class CharacterTrail : MonoBehaviour
{
    public WeaponTrail myTrail;
    public Material trailMaterial;
        
    public float time;
    /// <summary>
    /// Seconds between trail samples inside one frame.
    /// </summary>
    float animationIncrement = 0.003f;
    public float desiredTime;
    public float timeTransitionSpeed;
	
    // animator reference
    Animator _animator;

    /// <summary>
    /// Carries the time left past frameTime into the next frame, so samples stay 3 ms apart across
    /// frame boundaries.
    /// </summary>
    float sampleTime = 0;
    float frameTime = 0.033f;

    void Start()
    {
        _animator = GetComponent<Animator>();
        // Starts with zero for the first two time values; startTrail later applies the inspector
        // values.
        myTrail.SetTime(0, 0, 1);
    }
	
	void FixedUpdate()
    {
        // Matches on the GameObject name, so a renamed object falls through to default and gets no
        // trail control.
        switch (name)
        {
            case "Role1_1":
                player11Controller();
                break;

            case "Role1_2":
                player12Controller();
                break;

            case "Role2_1":
                player21Controller();
                break;

            case "Role2_2":
                player22Controller();
                break;
            default:
                break;
        }
    }
	void Update(){

    }

    void LateUpdate()
    {
        // The clamp to 0 to 0.066 s limits a long hitch to about 22 sampling steps.
        frameTime = Mathf.Clamp(Time.deltaTime, 0, 66f/1000);

        if (frameTime > 0)
        {
            // Steps of 3 ms spread the samples across the frame. At frameTime = 0.033 this runs about 11
            // times, stamping Time.time - 0.033 + 0.003, then + 0.006, and so on.
            while (sampleTime < frameTime)
            {
                sampleTime += animationIncrement;

                // myTrail.time is the trail's own field. While it is zero, each step clears the
                // trail instead of adding a point.
                if (myTrail.time > 0)
                    myTrail.Itterate(Time.time - frameTime + sampleTime);
                else
                    myTrail.ClearTrail();
            }
			
			// Example: at frameTime 0.02 the loop stops after 7 steps at 0.021, so 0.001 carries
			// into the next frame.
			sampleTime -= frameTime;
			
			if (myTrail.time > 0){
                myTrail.UpdateTrail(Time.time, frameTime);
            }
        }
    }

    void player11Controller()
    {
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
                                
        // Speed resets to 1 on every tick, so each faster speed set below lasts only while its
        // condition holds.
        _animator.speed = 1;
        if ((info.IsName("Jump")))
        {
			// The first 60% of Jump plays at 1.5x speed, and the trail stays cleared throughout.
			if (info.normalizedTime < 0.6f) {
				_animator.speed = 1.5f;
			} else {
				_animator.speed = 1f;
			}
            endTrail();

			CloseLogoEffect ();
            return;
        }

        if ((info.IsName("Pose")))
        {
            // During Pose the trail shows only between 20% and 60% of the clip.
            if (info.normalizedTime > 0.2f && info.normalizedTime < 0.6f)
            {
                startTrail();
            }
            else
            {
                endTrail();
            }

            // Past 75%, the clip plays at double speed with the trail cleared.
            if (info.normalizedTime > 0.75f)
            {
                _animator.speed = 2;
                endTrail();
            }

            return;
        }

        endTrail();
    }

	void player12Controller(){
		AnimatorStateInfo info = this._animator.GetCurrentAnimatorStateInfo(0);
		_animator.speed = 1.0f;
		if ((info.IsName ("Jump"))) {
			// In Jump, the trail shows from 5% to 30% at 1.5x speed, and from 30% to 70% the clip
			// runs at 2x with the trail cleared.
			if (info.normalizedTime > 0.05f && info.normalizedTime < 0.3f) {
				startTrail ();
				_animator.speed = 1.5f;
			} else if (info.normalizedTime > 0.3f && info.normalizedTime < 0.7f) {
				_animator.speed = 2f;
				endTrail ();
			} else if (info.normalizedTime > 0.7f && info.normalizedTime < 0.7f) {
			} else {
				endTrail ();
				_animator.speed = 1.0f;
			}

		} else if ((info.IsName ("Pose"))) {
			// Once started past 15% of Pose, the trail is cleared only after 70%.
			if (info.normalizedTime > 0.15f) {
				startTrail ();
			}
			if (info.normalizedTime < 0.6f) {
				_animator.speed = 2.5f;
			} else if (info.normalizedTime > 0.6f) {
				if (info.normalizedTime < 0.7f) {
					_animator.speed = 0.85f;
				} else {
					endTrail ();
					_animator.speed = 1.2f;
				}
			}

			return;
		}

		endTrail ();
	}

	void player21Controller(){
		AnimatorStateInfo info=this._animator.GetCurrentAnimatorStateInfo(0);
		_animator.speed = 1;
		if ((info.IsName ("Jump"))) {
			endTrail ();

			CloseLogoEffect ();
			return;

		} else if ((info.IsName ("Pose"))) {
			 // Pose has two trail windows, 3% to 7% and 14% to 80%, and every other time outside
			 // them clears the trail.
			 if (info.normalizedTime > 0.03f && info.normalizedTime < 0.07f) {
				startTrail ();
			} else if (info.normalizedTime > 0.14f && info.normalizedTime < 0.8f) {
				startTrail ();
				if (info.normalizedTime > 0.4f) {
					_animator.speed = 2;
				}
			}else{
				endTrail ();
			}
			// This block runs after the one above, so past 60% its speed overrides the earlier
			// setting: 2x until 75%, then 1x.
			if (info.normalizedTime > 0.6f) {
				OpenLogoEffect ();
				if (info.normalizedTime < 0.75f) {
					_animator.speed = 2;
				} else {
					_animator.speed = 1;
				}
			} else {
				CloseLogoEffect ();
			}

		} else {
			// Any state other than Jump or Pose clears the trail and turns the logo shader on.
			endTrail ();

			OpenLogoEffect ();
		}
	}


	void player22Controller(){
		AnimatorStateInfo info=this._animator.GetCurrentAnimatorStateInfo(0);	
		_animator.speed=1;
		if ((info.IsName ("Jump"))) {
			// In Jump, the trail shows only from 15% to 40%, at double speed.
			if (info.normalizedTime < 0.15f) {
				endTrail ();
				_animator.speed = 1;
			} else if (info.normalizedTime > 0.15f && info.normalizedTime < 0.4f) {
				startTrail ();
				_animator.speed = 2;
			} else {
				endTrail ();
				_animator.speed = 1;
			}

			CloseLogoEffect ();
			return;

		} else if ((info.IsName ("Pose"))) {
			if (info.normalizedTime > 0.15f) {
				startTrail ();
			}
			if (info.normalizedTime < 0.6f) {
				_animator.speed = 2;
			} else if (info.normalizedTime > 0.6f) {
				if (info.normalizedTime < 0.75f) {
					_animator.speed = 0.75f;

					OpenLogoEffect ();
				} else {
					_animator.speed = 1.3f;
				}
			} else {
				CloseLogoEffect ();
			}

		} else {
			endTrail ();

			OpenLogoEffect ();
		}
	}

    void startTrail()
    {
        // Runs on every tick while a trail window is open, so SetTime and StartTrail are called
        // again each time.
        myTrail.SetTime(time, desiredTime, timeTransitionSpeed);

        myTrail.StartTrail(desiredTime, timeTransitionSpeed);
	}

    void endTrail()
    {
        myTrail.ClearTrail();
	}


	void OpenLogoEffect(){
		// Shader.Find looks up the shader by name on each call and returns null if the shader is
		// not in the build.
		trailMaterial.shader = Shader.Find ("Custom/LogoShader");
	}

	void CloseLogoEffect(){
		trailMaterial.shader = Shader.Find ("Self-Illumin/Diffuse");
	}
}
