/*
 * Moves a first-person character on each unpaused frame. It handles walking, sprinting, jumping
 * and crouching through the CharacterController, then checks for fall death, then applies mouse
 * look. Trigger tags Ladder and GameOver set the shared Player's climbing and alive flags. A long,
 * fast fall also marks the player dead, and GlobalGameScript then shows the game-over menu. Pause
 * comes from the Player flag, which also hides the HUD.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    #region SerializedObjects
    public float yaw;
    public float pitch;
    public CharacterController characterController;
    public Player player;
    public Camera playerCamera;
    public Canvas HUD;
    #endregion
    #region movevars
    private bool isJumpButtonHeld = false;
    public float defaultMovementSpeed = 3;
    public float jumpSpeed = 7.5f;
    public float climbSpeed = 1.5f;
    public float gravity = 25;
    public float speedH = 2.0f;
    public float speedV = 2.0f;
    public Vector3 movementDirection = Vector3.zero;
    #endregion

    Vector3 getMovementDirection()
    {
        return new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
    }

    void handleCharacterMovement()
    {
        if (player.isAlive)
        {
            // Input changes velocity only while grounded. In the air, movementDirection keeps last
            // frame's value, so momentum carries over and gravity keeps building on y.
            if (characterController.isGrounded)
            {
                // Sprint
                float movementSpeed = defaultMovementSpeed;
                // If sprint is pressed
                if (Input.GetButton("Sprint") && !Input.GetButton("Crouch"))
                {
                    // Sprint doubles the speed and widens the field of view by one degree. Holding
                    // Crouch blocks sprint.
                    if (playerCamera.fieldOfView != 71)
                    {
                        playerCamera.fieldOfView = 71;
                    }
                    movementSpeed = defaultMovementSpeed * 2;
                }
                else
                {
                    playerCamera.fieldOfView = 70;
                }
                // Movement
                movementDirection = getMovementDirection();
                // The input is turned into world space relative to this transform's facing, so
                // forward follows where the player looks.
                movementDirection = transform.TransformDirection(movementDirection);
                movementDirection *= movementSpeed;

                // Jump handling
                if (Input.GetButton("Jump"))
                {
                    // Only the first frame of a held Jump sets the upward speed, so holding the
                    // button does not make the player bounce repeatedly.
                    if (!isJumpButtonHeld)
                    {
                        print("isJumpButtonHeld");
                        print(isJumpButtonHeld);
                        movementDirection.y = jumpSpeed;

                        isJumpButtonHeld = true;
                    }

                } else
                {
                    isJumpButtonHeld = false;
                }

            }
            // Crouch
            if (Input.GetButton("Crouch"))
            {
                transform.localScale = new Vector3(1, .5f, 1);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
            }

            // While climbing, vertical speed is reset to climbSpeed each frame before gravity is
            // applied. At 50 frames per second that gives 1.5 - 25 * 0.02 = 1.0 upward.
            if (player.isClimbing)
            {
                movementDirection.y = climbSpeed;
            }

            // Gravity
            movementDirection.y -= gravity * Time.deltaTime;
            // Apply Movement
            characterController.Move(movementDirection * Time.deltaTime);
        }

    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Ladder")
        {
            player.isClimbing = false;
        }
    }
    void OnTriggerEnter(Collider col)
    {
        print("Collision detected in Trigger");
        print(col.tag);
        if (col.tag == "Ladder")
        {
            // The ladder is climbed only if the player is pushing forward past half the axis when
            // entering it. Otherwise climbing stays off until the next entry.
            if (Input.GetAxis("Vertical") > .5)
            {
                player.isClimbing = true;
            }
            else
            {
                print(Input.GetAxis("Vertical"));
                player.isClimbing = false;
            }

        }
        if (col.tag == "GameOver")
        {
            player.isAlive = false;
        }
    }
    public void handleCameraMovement()
    {
        yaw += speedH * Input.GetAxis("Mouse X");
        // Subtracting the mouse Y input makes moving the mouse up tilt the view up.
        pitch -= speedV * Input.GetAxis("Mouse Y");
        // The pitch is held between straight down and straight up.
        if (pitch > 90)
        {
            pitch = 90;
        }
        else if (pitch < -90)
        {
            pitch = -90;
        }
        transform.eulerAngles = new Vector3(pitch, yaw, 0.0f);
    }

    public void handleFall()
    {
        // Any nonzero vertical speed counts as time in the air, including rising during a jump.
        if (characterController.velocity.y != 0)
        {
            player.timeInTheAir += Time.deltaTime;
        }
        else
        {
            player.timeInTheAir = 0;
        }
        // Death needs a downward speed between 15 and 40 and more than 0.8 seconds in the air. For
        // example, falling at -20 after 0.9 seconds sets isAlive to false. Speeds of 40 or more
        // skip the check.
        if (characterController.velocity.y < -15)
        {
            if (characterController.velocity.y > -40)
            {

                print("velocity");
                print(characterController.velocity.y);
                print("Time in the air");
                print(player.timeInTheAir);
                if (player.timeInTheAir > .8)
                {
                    player.isAlive = false;
                    player.fallStart = 0;
                } 
                if (player.fallStart == 0)
                {
                    player.fallStart = Time.deltaTime;
                }
            }
            else
            {
                player.fallStart = 0;
            }
        }
        else
        {
            player.fallStart = 0;
        }

    }
    void Update()
    {
        // HUD visibility follows the pause flag every frame, even while the game is paused.
        HUD.gameObject.SetActive(!player.pause);
        if (!player.pause)
        {
            handleCharacterMovement();
            handleFall();
            handleCameraMovement();
        }
     
    }
}
