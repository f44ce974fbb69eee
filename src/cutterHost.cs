/*
 * Runs a cutting machine driven by the E key and by the tag that interactionMainframe reports
 * under the crosshair. On an E press it handles the drawer handle, the drawer intake and the
 * lever. After that, every frame, it maps its booleans onto the drawer and blade positions, turns
 * the intake trigger on only while grabObject holds something, and looks up the inserted stack by
 * name. Pulling the lever turns an uncut stack into eight single pieces inside the drawer.
 * grabObject lowers the counts and clears the flags as items are picked up.
 */
using UnityEngine;

public class cutterHost : MonoBehaviour
{
    /// <summary>
    /// Supplies interactionString, the tag of whatever the camera ray hits; every E-press branch
    /// below compares against it.
    /// </summary>
    [SerializeField] public interactionMainframe interactionScript;
    /// <summary>
    /// The held object's name decides what gets inserted, and destroyObject removes that object
    /// once its copy is in the drawer; its null check also switches the intake trigger.
    /// </summary>
    [SerializeField] public grabObject grabScript;

    [SerializeField] public GameObject drawer;
    [SerializeField] public GameObject drawerIntakeTrigger;
    [SerializeField] public GameObject lever;
    [SerializeField] public GameObject cutterPiece;

    /// <summary>
    /// Prefabs copied when a full stack is inserted; the Spawned fields keep the most recent copy.
    /// </summary>
    [SerializeField] public GameObject moneyStackOriginal;
    [SerializeField] public GameObject blankStackOriginal;
    [SerializeField] public GameObject moneyStackSpawned;
    [SerializeField] public GameObject blankStackSpawned;
    /// <summary>
    /// Only its world position and rotation are read, as the pose for an inserted full stack.
    /// </summary>
    [SerializeField] public GameObject stackSpawnLocation;

    /// <summary>
    /// Eight anchors; the Nth single piece of either kind takes the Nth anchor's pose.
    /// </summary>
    [SerializeField] public GameObject singleStack_spawn1;
    [SerializeField] public GameObject singleStack_spawn2;
    [SerializeField] public GameObject singleStack_spawn3;
    [SerializeField] public GameObject singleStack_spawn4;
    [SerializeField] public GameObject singleStack_spawn5;
    [SerializeField] public GameObject singleStack_spawn6;
    [SerializeField] public GameObject singleStack_spawn7;
    [SerializeField] public GameObject singleStack_spawn8;

    /// <summary>
    /// Each lever cut copies one of these eight times.
    /// </summary>
    [SerializeField] public GameObject singleOriginal_money;
    [SerializeField] public GameObject singleOriginal_paper;

    /// <summary>
    /// Pieces still in the drawer: set to 8 by a cut, decremented by grabObject on each pickup, and
    /// once both reach 0 Update clears shitInDrawer.
    /// </summary>
    [SerializeField] public int amountOfMoneyInDrawer;
    [SerializeField] public int amountOfPaperInDrawer;

    /// <summary>
    /// Each cut overwrites these references with the new copies; pieces from an earlier cut stay in
    /// the scene.
    /// </summary>
    [SerializeField] public GameObject single_money1;
    [SerializeField] public GameObject single_money2;
    [SerializeField] public GameObject single_money3;
    [SerializeField] public GameObject single_money4;
    [SerializeField] public GameObject single_money5;
    [SerializeField] public GameObject single_money6;
    [SerializeField] public GameObject single_money7;
    [SerializeField] public GameObject single_money8;

    [SerializeField] public GameObject single_paper1;
    [SerializeField] public GameObject single_paper2;
    [SerializeField] public GameObject single_paper3;
    [SerializeField] public GameObject single_paper4;
    [SerializeField] public GameObject single_paper5;
    [SerializeField] public GameObject single_paper6;
    [SerializeField] public GameObject single_paper7;
    [SerializeField] public GameObject single_paper8;

    /// <summary>
    /// Found by name each frame while the matching InDrawer flag is set, and destroyed by the lever
    /// so the full stack vanishes when its pieces appear.
    /// </summary>
    [SerializeField] public GameObject stackInCutter;
    [SerializeField] public GameObject moneyStackInCutter;

    [Header("audio stuff")]
    [SerializeField] public AudioSource speaker_player;

    [SerializeField] public AudioClip sound_leverdown;
    [SerializeField] public AudioClip sound_leverup;
    [SerializeField] public AudioClip sound_cutterdown;
    [SerializeField] public AudioClip sound_cutterup;
    [SerializeField] public AudioClip sound_drawerin;
    [SerializeField] public AudioClip sound_drawerout;
    [SerializeField] public AudioClip sound_insertpaper;

    /// <summary>
    /// shitInDrawer blocks a second insertion; moneyInDrawer and blankInDrawer mark an uncut stack
    /// of that kind, and grabObject clears them if the stack is taken back out.
    /// </summary>
    public bool drawerOpen;
    public bool shitInDrawer;
    public bool moneyInDrawer;
    public bool blankInDrawer;
    /// <summary>
    /// The lever always sets both of these together; cutterDown also moves the blade and locks the
    /// drawer handle.
    /// </summary>
    public bool leverDown;
    public bool cutterDown;

    void Start()
    {
        
    }

    void Update()
    {
        // Local function callable only from Update's lever branch. It builds eight money pieces on
        // the anchors and names each one 'stack money in cutter', the name grabObject checks
        // before lowering amountOfMoneyInDrawer.
        void spawnstacks_money()
        {
            this.single_money1 = GameObject.Instantiate(singleOriginal_money);
            this.single_money1.transform.position = this.singleStack_spawn1.transform.position;
            this.single_money1.transform.rotation = this.singleStack_spawn1.transform.rotation;

            // Setting the parent after the world pose keeps that pose, and from then on the piece
            // follows the drawer as it slides.
            this.single_money1.transform.parent = drawer.transform;

            this.single_money1.name = "stack money in cutter";

            this.single_money2 = GameObject.Instantiate(singleOriginal_money);
            this.single_money2.transform.position = this.singleStack_spawn2.transform.position;
            this.single_money2.transform.rotation = this.singleStack_spawn2.transform.rotation;

            this.single_money2.transform.parent = drawer.transform;

            this.single_money2.name = "stack money in cutter";

            this.single_money3 = GameObject.Instantiate(singleOriginal_money);
            this.single_money3.transform.position = this.singleStack_spawn3.transform.position;
            this.single_money3.transform.rotation = this.singleStack_spawn3.transform.rotation;

            this.single_money3.transform.parent = drawer.transform;

            this.single_money3.name = "stack money in cutter";

            this.single_money4 = GameObject.Instantiate(singleOriginal_money);
            this.single_money4.transform.position = this.singleStack_spawn4.transform.position;
            this.single_money4.transform.rotation = this.singleStack_spawn4.transform.rotation;

            this.single_money4.transform.parent = drawer.transform;

            this.single_money4.name = "stack money in cutter";

            this.single_money5 = GameObject.Instantiate(singleOriginal_money);
            this.single_money5.transform.position = this.singleStack_spawn5.transform.position;
            this.single_money5.transform.rotation = this.singleStack_spawn5.transform.rotation;

            this.single_money5.transform.parent = drawer.transform;

            this.single_money5.name = "stack money in cutter";

            this.single_money6 = GameObject.Instantiate(singleOriginal_money);
            this.single_money6.transform.position = this.singleStack_spawn6.transform.position;
            this.single_money6.transform.rotation = this.singleStack_spawn6.transform.rotation;

            this.single_money6.transform.parent = drawer.transform;

            this.single_money6.name = "stack money in cutter";

            this.single_money7 = GameObject.Instantiate(singleOriginal_money);
            this.single_money7.transform.position = this.singleStack_spawn7.transform.position;
            this.single_money7.transform.rotation = this.singleStack_spawn7.transform.rotation;

            this.single_money7.transform.parent = drawer.transform;

            this.single_money7.name = "stack money in cutter";

            this.single_money8 = GameObject.Instantiate(singleOriginal_money);
            this.single_money8.transform.position = this.singleStack_spawn8.transform.position;
            this.single_money8.transform.rotation = this.singleStack_spawn8.transform.rotation;

            this.single_money8.transform.parent = drawer.transform;

            this.single_money8.name = "stack money in cutter";
        }

        // Paper counterpart of spawnstacks_money on the same eight anchors; the name matches
        // grabObject's check that lowers amountOfPaperInDrawer.
        void spawnstacks_paper()
        {
            this.single_paper1 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper1.transform.position = this.singleStack_spawn1.transform.position;
            this.single_paper1.transform.rotation = this.singleStack_spawn1.transform.rotation;
            
            this.single_paper1.transform.parent = drawer.transform;

            this.single_paper1.name = "stack paper in cutter";

            this.single_paper2 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper2.transform.position = this.singleStack_spawn2.transform.position;
            this.single_paper2.transform.rotation = this.singleStack_spawn2.transform.rotation;

            this.single_paper2.transform.parent = drawer.transform;

            this.single_paper2.name = "stack paper in cutter";

            this.single_paper3 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper3.transform.position = this.singleStack_spawn3.transform.position;
            this.single_paper3.transform.rotation = this.singleStack_spawn3.transform.rotation;

            this.single_paper3.transform.parent = drawer.transform;

            this.single_paper3.name = "stack paper in cutter";

            this.single_paper4 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper4.transform.position = this.singleStack_spawn4.transform.position;
            this.single_paper4.transform.rotation = this.singleStack_spawn4.transform.rotation;

            this.single_paper4.transform.parent = drawer.transform;

            this.single_paper4.name = "stack paper in cutter";

            this.single_paper5 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper5.transform.position = this.singleStack_spawn5.transform.position;
            this.single_paper5.transform.rotation = this.singleStack_spawn5.transform.rotation;

            this.single_paper5.transform.parent = drawer.transform;

            this.single_paper5.name = "stack paper in cutter";

            this.single_paper6 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper6.transform.position = this.singleStack_spawn6.transform.position;
            this.single_paper6.transform.rotation = this.singleStack_spawn6.transform.rotation;

            this.single_paper6.transform.parent = drawer.transform;

            this.single_paper6.name = "stack paper in cutter";

            this.single_paper7 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper7.transform.position = this.singleStack_spawn7.transform.position;
            this.single_paper7.transform.rotation = this.singleStack_spawn7.transform.rotation;

            this.single_paper7.transform.parent = drawer.transform;

            this.single_paper7.name = "stack paper in cutter";

            this.single_paper8 = GameObject.Instantiate(singleOriginal_paper);
            this.single_paper8.transform.position = this.singleStack_spawn8.transform.position;
            this.single_paper8.transform.rotation = this.singleStack_spawn8.transform.rotation;

            this.single_paper8.transform.parent = drawer.transform;

            this.single_paper8.name = "stack paper in cutter";
        }

        if(Input.GetKeyDown("e"))
        {
            // The drawer toggles only while the blade is up, so it cannot be opened or closed with
            // the lever down.
            if(interactionScript.interactionString == "cutter drawer handle" && drawerOpen == false && cutterDown == false)
            {
                drawerOpen = true;
                speaker_player.PlayOneShot(sound_drawerout);
            }

            else if(interactionScript.interactionString == "cutter drawer handle" && drawerOpen == true && cutterDown == false)
            {
                drawerOpen = false;
                speaker_player.PlayOneShot(sound_drawerin);
            }

            // Inserting needs the drawer open, the intake targeted and shitInDrawer false; the
            // held object's name picks money or blank paper.
            if(drawerOpen == true)
            {
                if(interactionScript.interactionString == "cutter drawer intake" && grabScript.currentObjectBeingHeld.name == "money stack" && shitInDrawer == false)
                {
                    shitInDrawer = true;
                    moneyInDrawer = true;
                    speaker_player.PlayOneShot(sound_insertpaper);

                    // A fresh prefab copy takes the held object's place, and the held object is
                    // destroyed only after the copy is set up.
                    moneyStackSpawned = GameObject.Instantiate(moneyStackOriginal);

                    moneyStackSpawned.transform.localPosition = stackSpawnLocation.transform.position;
                    moneyStackSpawned.transform.localRotation = stackSpawnLocation.transform.rotation;

                    moneyStackSpawned.transform.parent = drawer.transform;

                    // Update's GameObject.Find searches for this exact name, and grabObject
                    // matches it to clear moneyInDrawer if the stack is lifted out again.
                    moneyStackSpawned.name = "money stack in cutter";

                    grabScript.destroyObject();
                }

                else if(interactionScript.interactionString == "cutter drawer intake" && grabScript.currentObjectBeingHeld.name == "paper stack blank" && shitInDrawer == false)
                {
                    shitInDrawer = true;
                    blankInDrawer = true;
                    speaker_player.PlayOneShot(sound_insertpaper);

                    blankStackSpawned = GameObject.Instantiate(blankStackOriginal);

                    blankStackSpawned.transform.localPosition = stackSpawnLocation.transform.position;
                    blankStackSpawned.transform.localRotation = stackSpawnLocation.transform.rotation;

                    blankStackSpawned.transform.parent = drawer.transform;

                    // Same role as the money name above, for Find and for grabObject's
                    // blankInDrawer check.
                    blankStackSpawned.name = "paper stack blank in cutter";

                    grabScript.destroyObject();
                }
            }

            // The lever lowers the blade whether or not the drawer holds anything; only a stack
            // still flagged as uncut is turned into pieces.
            if(interactionScript.interactionString == "cutter lever" && leverDown == false)
            {
                leverDown = true;
                cutterDown = true;
                // Fixed lever angles about local Y: 20 degrees when down, 165 when up.
                lever.transform.localRotation = Quaternion.Euler(0f,20f,0f);
                speaker_player.PlayOneShot(sound_leverdown);

                if(blankInDrawer == true)
                {
                    // Destroys the full stack that Update found by name on an earlier frame.
                    Destroy(stackInCutter);

                    spawnstacks_paper();

                    blankInDrawer = false;
                    shitInDrawer = true;
                    // Example: after a paper cut the count is 8, each pickup subtracts 1, and the
                    // drawer reads as empty once this count and the money count are both 0.
                    amountOfPaperInDrawer = 8;
                }

                if(moneyInDrawer == true)
                {
                    Destroy(moneyStackInCutter);

                    spawnstacks_money();

                    moneyInDrawer = false;
                    shitInDrawer = true;
                    amountOfMoneyInDrawer = 8;
                }
                
            }

            else if(interactionScript.interactionString == "cutter lever" && leverDown == true)
            {
                // Raising the lever only lifts the blade; any pieces stay in the drawer.
                leverDown = false;
                cutterDown = false;
                lever.transform.localRotation = Quaternion.Euler(0f,165f,0f);
                speaker_player.PlayOneShot(sound_leverup);
            }
        }

        // Poses are reapplied every frame from the flags, so changing drawerOpen or cutterDown is
        // enough to move the parts.
        if(drawerOpen)
        {
            drawer.transform.localPosition = new Vector3(0f, 0.05f, -0.05f);
        }

        else
        {
            drawer.transform.localPosition = new Vector3(0f, -0.00013f, -0.05f);
        }

        // The intake collider is active only while grabObject reports a held object.
        if(grabScript.currentObjectBeingHeld != null)
        {
            drawerIntakeTrigger.SetActive(true);
        }

        else
        {
            drawerIntakeTrigger.SetActive(false);
        }

        // Find runs every frame while the flag is set and yields null if no active object has the
        // name.
        if(blankInDrawer)
        {
            stackInCutter = GameObject.Find("paper stack blank in cutter");
        }

        else
        {
            stackInCutter = null;
        }

        if(moneyInDrawer)
        {
            moneyStackInCutter = GameObject.Find("money stack in cutter");
        }

        else
        {
            moneyStackInCutter = null;
        }

        // The blade moves only along local Z, from -0.0226 when up to -0.0482 when down.
        if(cutterDown)
        {
            cutterPiece.transform.localPosition = new Vector3(0f,  0f,  -0.0482f);
        }

        else
        {
            cutterPiece.transform.localPosition = new Vector3(0f, 0f, -0.0226f);
        }

        // Both counts start at 0 and return to 0 once every piece is taken. Whenever both are 0
        // this clears shitInDrawer, including on the frame a full stack is inserted before any
        // cut.
        if(amountOfMoneyInDrawer == 0 && amountOfPaperInDrawer == 0)
        {
            shitInDrawer = false;
        }
    }
}
