/*
 * Sets up the pre-game lobby scene. On start it clears UI render textures, then picks the table
 * and both role models from the seat data, falling back to player-module values. Each role plays a
 * looping wave animation, and the two roles always use different clips. Table and role models load
 * asynchronously through the resource manager, and each callback swaps the placeholder object for
 * the loaded one in place. Only the room owner sends the enter request, and doEnterGame switches
 * to the game scene.
 */
using GameMain;
using Google.Protobuf;
using QualeZo;
using UnityEngine;

public class GameEntranceController : MonoBehaviour {

    public GameObject ballPrefab;
    public Texture[] texturesArray;
    /// <summary>
    /// Turned off in doEnterGame just before the game scene loads.
    /// </summary>
    public GameObject light;
    public GameObject table;
    public GameObject role1;
    public GameObject role2;
    /// <summary>
    /// Wave clip numbers (1 or 2) chosen in init for role1 and role2. They stay 0 until init sets
    /// them, and the load callbacks in updateRole read 0 as "not chosen yet".
    /// </summary>
    private int wave1;
    private int wave2;

    void Start() {
        Singleton<ForUI3DManager>.Instance.removeAllRenderTexture();
        init();
        // Only the room owner sends the enter behaviour request; other clients just build the
        // scene.
        if (GameManager.Instance.roomOwner) {
            initBall();
            preEnter();
        }

    }

    void preEnter() {
        room_behavior_tos req = new room_behavior_tos();
        req.PlayerId = Singleton<PlayerModule>.Instance.PlayerId;
        req.ActionId = 3;
        NetService.Instance.Send(req, true);
    }

    void init() {
        s_room_seat self = Singleton<GameMain.TableData>.Instance.getSelfInfo();
        s_room_seat opponent = Singleton<GameMain.TableData>.Instance.getOpponentInfo();
        int tableId = Singleton<PlayerModule>.Instance.TableID;
        // Both role ids start from the local player's DressID. A positive Dressid on a seat
        // overrides that side's id, and a positive UseTableId on the own seat overrides the table
        // id. A null seat keeps the defaults.
        int roleIdSelft = Singleton<PlayerModule>.Instance.DressID;
        int roleIdOpponent = Singleton<PlayerModule>.Instance.DressID;
        if (self != null) {
            if (self.UseTableId > 0) {
                tableId = self.UseTableId;
            }
            if (self.Dressid > 0) {
                roleIdSelft = self.Dressid;
            }
        }
        
        if (opponent != null) {
            if (opponent.Dressid > 0) {
                roleIdOpponent = opponent.Dressid;
            }
        }
        updateTable(tableId);
        updateRole(roleIdSelft, roleIdOpponent);

        int waveType = 1;
        // Random.Range with int bounds returns 0 to 99, so the values 51 to 99 (49 of 100) give
        // role1 wave 2.
        if (Random.Range(0, 100) > 50) {
            waveType = 2;
        }

        // The cue and animation bind to the placeholder role objects. The async role swap in
        // updateRole can replace them later, and it applies the same binding to the new instances.
        wave1 = waveType;
        bindRole(role1, waveType);

        // role2 always gets the other clip, so the two roles never play the same wave.
        if (waveType == 1)
            waveType = 2;
        else {
            waveType = 1;
        }
        wave2 = waveType;
        bindRole(role2, waveType);
    }

    void initBall() {
    }

    private void bindRole(GameObject role, int waveType) {
        // The role must have an Animation component in its children with a clip named wave1 or
        // wave2; that clip is set to loop.
        Singleton<ForUI3DManager>.Instance.BindCue(role, 100001);
        Animation anim = role.GetComponentInChildren<Animation>();
        anim.Play("wave" + waveType);
        anim.wrapMode = WrapMode.Loop;
    }

    void updateRole(int roleSelf, int roleOpponent) {
        Singleton<ResourceManager>.Instance.createRole(roleSelf, SEX_TYPE.MALE, (role) => {
            // If this controller's transform compares as null when the load finishes, the loaded
            // role is destroyed instead of being placed.
            if (transform == null) {
                Destroy(role);
                return;
            }
            GameObject newRole = role;
            if (newRole) {
                // The loaded model copies the placeholder's position, rotation and scale before
                // the placeholder is destroyed and the field is pointed at the new object.
                newRole.transform.position = this.role1.transform.position;
                newRole.transform.rotation = this.role1.transform.rotation;
                newRole.transform.localScale = this.role1.transform.localScale;

                newRole.SetActive(true);

                if (this.role1) {
                    Destroy(this.role1);
                }

                this.role1 = newRole;
                // If this callback runs before init has set wave1, binding is skipped here. init's
                // own bindRole call then binds whatever role1 refers to by that time.
                if (wave1 > 0) {
                    bindRole(newRole, wave1);
                }
            }
        });


        Singleton<ResourceManager>.Instance.createRole(roleOpponent, SEX_TYPE.MALE, (role) => {
            if (transform == null) {
                Destroy(role);
                return;
            }
            GameObject newRole = role;
            if (newRole) {
                newRole.transform.position = this.role2.transform.position;
                newRole.transform.rotation = this.role2.transform.rotation;
                newRole.transform.localScale = this.role2.transform.localScale;

                newRole.SetActive(true);

                if (this.role2) {
                    Destroy(this.role2);
                }

                this.role2 = newRole;
                if (wave2 > 0) {
                    bindRole(newRole, wave2);
                }
            }
        });
    }

    private void updateTable(int tableId) {
        // Table id 300001 keeps the table already in the scene and loads nothing.
        if (tableId == 300001) {
            return;
        }
        Singleton<ResourceManager>.Instance.createTable(tableId, (newinstance) => {
            // The loaded table is installed only when both it and this controller still exist. It
            // replaces the previous table and is placed at the origin, rotated 90 degrees about X.
            if (newinstance && transform) {
                if (this.table) {
                    Destroy(this.table);
                }

                this.table = newinstance;

                newinstance.transform.position = Vector3.zero;
                newinstance.transform.rotation = Quaternion.Euler(90, 0, 0);
                newinstance.transform.localScale = Vector3.one;

                newinstance.SetActive(true);
            }
        });
    }

    void Update() {

    }

    public void doEnterGame() {
        light.SetActive(false);
        GameMain.GameMain.LoadInGameScene("GameScene");
    }
}
