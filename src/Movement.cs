/*
 * Controls the player body from the Manager object. Update reads horizontal input, checks the
 * ground, jumps on Space and drops through ladder platforms on S. FixedUpdate feeds the velocity
 * to the animator, moves the camera target and applies horizontal velocity. Start pulls the
 * player, body, ground checker and animator from Manager and PlayerData, so it must run before the
 * physics steps use them. CanMove gates all input, and other scripts clear it to freeze the
 * player.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    //Saját
    private bool WasGroundedLastFrame = true;

    public float moveSpeed;

    public float jumpForce;
    public int jumpsAmount;
    private int jumpsLeft;
    public bool CanMove = true;
    public bool CanMoveCamera = true;
    public LayerMask GroundLayer;

    [HideInInspector]
    public bool isGrounded;
    private Manager Manager;
    private UpgradeManager UpgradeManager;

    private Transform GroundCheck;
    [HideInInspector]
    public Rigidbody2D rb2d;
    public GameObject LookAtThis;
    private Animator Animator;

    private float moveInput;

    private float scaleX;

    private Transform Player;
    private PlayerData PlayerData;

    public float CameraMinX;
    public float CameraMaxX;

    // Start is called before the first frame update
    void Start()
    {
        Manager = GetComponent<Manager>();
        UpgradeManager = GetComponent<UpgradeManager>();
        Player = Manager.Player.transform;
        PlayerData = Player.GetComponent<PlayerData>();
        rb2d = Player.GetComponent<Rigidbody2D>();
        GroundCheck = Player.GetComponent<PlayerData>().GroundChecker.transform;
        Animator = Player.GetComponent<Animator>();
        scaleX = Player.transform.localScale.x;
        jumpsLeft = jumpsAmount;
    }

    // Update is called once per frame
    void Update()
    {
        // With input off, moveInput keeps its last value, which is why Move also checks CanMove.
        if(!CanMove)
        {
            return;
        }
        // Moving behaviors
        moveInput = Input.GetAxisRaw("Horizontal");
        CheckIfGrounded();

        // Grounded actions
        // Jumping
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
        // Lejobbra esés
        if (Input.GetKeyDown(KeyCode.S))
        {
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(GroundCheck.transform.position, GroundCheck.GetComponent<CircleCollider2D>().radius);
            foreach (var hitCollider in hitColliders)
            {
                // Only colliders on layer 7 named Platform have their box collider switched off,
                // which lets the player fall through them.
                if (hitCollider.gameObject.layer == 7 && hitCollider.name == "Platform") // LadderBlock
                {
                    hitCollider.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        Animator.SetFloat("X", rb2d.velocity.x);
        Animator.SetFloat("Y", rb2d.velocity.y);
        CameraMovement();
        Move();
    }

    public void Move()
    {
        Flip();
        // Bal szélpúrná

        if(moveInput < 0 && Player.transform.position.x < LookAtThis.transform.position.x - 18)
        {
            moveInput = 0;
        }
        // Jobb szélpúrná

        if (moveInput > 0 && Player.transform.position.x > LookAtThis.transform.position.x + 16)
        {
            moveInput = 0;
        }

        if (CanMove)
        {
            // Upgrades add to the base speed: moveSpeed 5 with an upgrade of 1 and input -1 gives
            // an x velocity of -6.
            rb2d.velocity = new Vector2(moveInput * (moveSpeed + UpgradeManager.MoveSpeed), rb2d.velocity.y);
        }
        else
        {
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
        }
    }

    public void Flip()
    {
        // Zero input leaves the facing unchanged.
        if (moveInput > 0)
        {
            PlayerData.Test.localScale = new Vector3(scaleX, PlayerData.Test.localScale.y, PlayerData.Test.localScale.z);
        }
        if (moveInput < 0)
        {
            PlayerData.Test.localScale = new Vector3(-1f * scaleX, PlayerData.Test.localScale.y, PlayerData.Test.localScale.z);
        }
    }

    public void Jump()
    {
        CheckIfGrounded();
        // A jump needs the player on the ground as well as a jump left.
        if (jumpsLeft > 0 && isGrounded == true)
        {
            rb2d.velocity = new Vector2(rb2d.velocity.x, jumpForce);
            jumpsLeft -= 1; // Reduce the amount of jumps left by 1            
            Jumped();
            Animator.Play("Jump");
        }
    }
    // Grounded actions
    public void CheckIfGrounded()
    {

        isGrounded = Physics2D.OverlapCircle(GroundCheck.position, GroundCheck.GetComponent<CircleCollider2D>().radius, GroundLayer);
        ResetJumps();
    }

    public void ResetJumps()
    {
        // WasGroundedLastFrame starts true, so Landed(true) fires only on the step that goes from
        // air to ground, while every airborne check calls Landed(false).
        if (isGrounded)
        {
            if (WasGroundedLastFrame == false)
            {
                Landed(true);
                WasGroundedLastFrame = true;
            }
        }
        else
        {
            WasGroundedLastFrame = false;
            Landed(false);
        }
    }

    public void Landed(bool Landed)
    {
        Animator.SetBool("Landed", Landed);
        // jumpsLeft refills both on landing and on each airborne check.
        jumpsLeft = jumpsAmount;
    }

    public void Jumped()
    {
        Animator.SetBool("Landed", false);
    }

    private void CameraMovement()
    {
        if(CanMoveCamera)
        {
            // The camera target follows the player's x within CameraMinX and CameraMaxX and stays
            // at height 0. GameManager raises CameraMinX as the player advances, so the view does
            // not scroll back left.
            LookAtThis.transform.position = new Vector2(Mathf.Clamp(Player.transform.position.x, CameraMinX, CameraMaxX), 0);
        }    
    }

    public void Stop()
    {
        rb2d.velocity = Vector2.zero;
        Animator.SetFloat("X", 0);
        Animator.SetFloat("Y", 0);
    }
}
