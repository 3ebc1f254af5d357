using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Scatters decorations, barrels, apples and an egg over a 400 by 160 area inside four walls, using
/// Decorations as an occupancy grid so no two spawned objects share a cell.
/// </summary>
public class NdMapGenerator : MonoBehaviour
{
    //Array to record decorations, required to prevent clipping via decorations

    public static int[,] Decorations = new int[2005,2005];
    /// <summary>
    /// Shifts world coordinates into array indices, so x = -200 maps to 800 and x = 199 to 1199.
    /// With the one-cell neighbours marked by barrels and stones, indices stay within 799..1200 of
    /// the 2005-wide grid.
    /// </summary>
    public static int Dec_Eq = 1000;
    GameObject Ist;

    public GameObject mushroom1, mushroom2, mushroom3;
    public GameObject stone1, stone2, stone3, stone4;
    public GameObject grass1, grass2, grass3, grass4, smallgrass1, smallgrass2, smallgrass3, leaf1, leaf2;
    public GameObject wall, verticalwall;
    public GameObject player;
    public GameObject barrel, barrel2;
    public GameObject apple;
    public GameObject egg1;

    public int LastX,LastY;
    // Start is called before the first frame update
    void Start()
    {
        // Order matters because each generator only rejects cells already marked. Barrels and
        // medium stones claim their five-cell footprints before apples, mushrooms and the numerous
        // grass fill the rest.
        WallGenerate();        
        EasterEggs();
        BarrelGenerate();
        StoneGenerate();
        AppleGenerate();
        MushroomGenerate();
        GrassGenerate();
        StartCoroutine(Regenerate());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void EasterEggs()
    {
        //Spawn 1GIANT Easter Egg in a random location

        Debug.Log("EggsPlaced");
        // The int overload of Random.Range excludes its maximum, so x lies in -200..199 and y in
        // -80..79, inside the walls.
        int r_x = Random.Range(-200, 200);
        int r_y = Random.Range(-80, 80);
        // Accepts only x of 150 or more in either direction, keeping the egg in the left or right
        // quarter of the map.
        while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1 || (r_x < 150 && r_x > -150))
        {
            r_x = Random.Range(-200, 200);
            r_y = Random.Range(-80, 80);
        }
        Instantiate(egg1, new Vector3(r_x, r_y, 10), transform.rotation);


    }
    void AppleGenerate()
    {
        //Generate RANDOM collectible Apples
        //They will act as another source of health

        Debug.Log("ApplesPlaced");
        // Runs 15 times, i from 0 to 14.
        for(int i=0;i<=14;i++)
        {
           int r_x = Random.Range(-200, 200);
            int r_y = Random.Range(-80, 80);
            // Redraws until an unmarked cell comes up. With 64,000 cells and a few thousand marks
            // this ends quickly, but it could never end on a full grid.
            while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1)
            {
                r_x = Random.Range(-200, 200);
                r_y = Random.Range(-80, 80);
            }
            Ist=Instantiate(apple, new Vector3(r_x, r_y, -0.5f), transform.rotation);
            //Rotate over X axis - only for Potato PCs configured to high quality
        RotateObj(Ist);
            //Record the location after spawn
            Decorations[r_x + Dec_Eq, r_y + Dec_Eq] = 1;

        }
    }

    void WallGenerate()
    {
        Debug.Log("WallsPlaced");
        // About 94 wall pairs, spaced 4.3 apart from x = -201 up to about 198.9. The top row sits
        // at y 80.5 and the bottom at -82.5. Walls are never written to Decorations.
        for (float i=-201;i<201;i+=4.3f)
        {
            Instantiate(wall, new Vector3(i, 80.5f, 0.1f), transform.rotation);
            Instantiate(wall, new Vector3(i, -82.5f, -0.5f), transform.rotation);
        }
        // 324 segments per side at 0.5 spacing, covering y -81 to 80.5.
        for (float i=-81;i<81;i+=0.5f)
        {
            Instantiate(verticalwall, new Vector3(201,i,-0.5f), transform.rotation);
            Instantiate(verticalwall, new Vector3(-202, i, -0.5f), transform.rotation);

        }
    }

    /// <summary>
    /// Despite the name, this mirrors rather than rotates: negating localScale.x flips the object
    /// horizontally.
    /// </summary>
    void RotateObj(GameObject obj)    {
    //Rotate over X axis - only for Potato PCs configured to high quality
    if(!MainButtons.LowQuality)
        {
            // Returns 1 or 2, so about half the objects are flipped.
            int r = Random.Range(1, 3);
            Vector3 scal = obj.transform.localScale;
            if(r==1)
            {
                scal.x = (-1) * scal.x;
            }
            obj.transform.localScale = scal;
        }
    }
     
    void BarrelGenerate()
    {
        Debug.Log("BarrelsPlaced");
        // The loop bound is inclusive, so 73 barrels are placed.
        int n = 72;
        for (int i=0;i<=n;i++)
        {
            //Generate a random position for spawning
            int r_x = Random.Range(-200, 200);
            int r_y = Random.Range(-80, 80);
            // Drawn before the position search. 1..10 picks the golden barrel (10%) and 11..100
            // the plain one.
            int ch = Random.Range(1, 101);
            while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1)
            {
                r_x = Random.Range(-200, 200);
                r_y = Random.Range(-80, 80);
            }
            //There is a 10% chance to spawn the Golden Barrel
            if(ch<=10)
            {
                Ist=Instantiate(barrel2, new Vector3(r_x, r_y, -0.5f), transform.rotation);
            }
            else if(ch<=100)
            { 
            Ist = Instantiate(barrel, new Vector3(r_x, r_y, -0.5f), transform.rotation);
            }
            //Rotate over X axis - only for Potato PCs configured to high quality
        RotateObj(Ist);
            //Print these and all neighbouring cells as occupied to prevent blocking the pathway
        Decorations[r_x + Dec_Eq, r_y + Dec_Eq] = 1;
        // Together with the centre, the four edge neighbours form a plus of five cells.
        Decorations[r_x + 1 + Dec_Eq, r_y + Dec_Eq] = 1;
        Decorations[r_x - 1 + Dec_Eq, r_y + Dec_Eq] = 1;
        Decorations[r_x+Dec_Eq, r_y - 1+Dec_Eq] = 1;
        Decorations[r_x + Dec_Eq, r_y+1+Dec_Eq] = 1;

        }
    }

    IEnumerator Regenerate()
    {
        //To keep collecting apples (the health source for longer), respawn 1 more apple per 30 seconds past the beginning of the game
        int r_x = Random.Range(-200, 200);
        int r_y = Random.Range(-80, 80);
        while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1)
        {
            r_x = Random.Range(-200, 200);
            r_y = Random.Range(-80, 80);
        }
        // The first apple appears immediately, because the wait comes after placement.
        Ist = Instantiate(apple, new Vector3(r_x, r_y, -0.5f), transform.rotation);
        //Rotate over X axis - only for Potato PCs configured to high quality
        RotateObj(Ist);
        // The interval falls with Movement.LevelCounter and never drops below 10 s. A LevelCounter
        // of 50 gives 20 s, and 100 or more gives 10 s.
        yield return new WaitForSeconds(Mathf.Max(10f,30f-Movement.LevelCounter/5));
        // Each run starts the next and then ends, so only one chain of respawns is active per
        // generator.
        StartCoroutine(Regenerate());
    }
    void MushroomGenerate()
    {
        Debug.Log("ShroomsPlaced");
        // 221 mushrooms with the inclusive bound, or 56 when n is cut to 55 on low quality.
        int n = 220;
        //Generate 4x less objects on Potato PCs configured for low quality
        if (MainButtons.LowQuality)
        {
            n /=4;
        }
        for (int i=0;i<=n;i++)
        {
            int ch = Random.Range(1, 101);
            
            int r_x = Random.Range(-200, 200);
            int r_y = Random.Range(-80, 80);
            while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1)
            {
                r_x = Random.Range(-200, 200);
                r_y = Random.Range(-80, 80);
            }
            // Random.Range(1,40) yields 1..39, so 10 in 39 (about 26%) of iterations place a pair.
            if(Random.Range(1,40)<=10)
            {
                //Generate a pair of mushrooms
                int r_x1 = Random.Range(1,2);
                // The max is exclusive, so both offsets are always 1 and the partner lands
                // diagonally at (LastX+1, LastY+1).
                int r_y1 = Random.Range(1,2);
                var cnt = 10;
                
                // This redraws the same offset, so it rechecks one cell up to 10 times. If that
                // cell stays occupied, cnt reaches 0 and no mushroom is placed.
                while(Decorations[LastX + r_x1 + Dec_Eq, LastY + r_y1 + Dec_Eq] == 1){
                    r_x1 = Random.Range(1,2);
                    r_y1 = Random.Range(1, 2);
                    cnt--;
                    if(cnt==0)
                    {
                        break;
                    }
                }
                if(cnt>0)
                {
                    // 1..40 gives mushroom1 (40%), 41..80 mushroom2 (40%) and 81..100 mushroom3
                    // (20%).
                    if (ch <= 40)
                    {
                        Ist = Instantiate(mushroom1, new Vector3(LastX+r_x1, LastY+r_y1, 10), transform.rotation);
            }
                    else if (ch <= 80)
                    {
                        Ist = Instantiate(mushroom2, new Vector3(LastX + r_x1, LastY + r_y1, 10), transform.rotation);
            }
                    else if (ch <= 100)
                    {
                        Ist = Instantiate(mushroom3, new Vector3(LastX + r_x1, LastY + r_y1, 10), transform.rotation);
            }
                    //Rotate over X axis - only for Potato PCs configured to high quality
        RotateObj(Ist);
                    Decorations[LastX + r_x1 + Dec_Eq, LastY + r_y1 + Dec_Eq] = 1;
                } 
            }

            else
            {
        //Generate separate mushrooms
        if (ch <= 40)
                {
                    Ist = Instantiate(mushroom1, new Vector3(r_x, r_y, 10), transform.rotation);
            }
                else if (ch <= 80)
                {
                    Ist = Instantiate(mushroom2, new Vector3(r_x, r_y, 10), transform.rotation);
            }
                else if (ch <= 100)
                {
                    Ist = Instantiate(mushroom3, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            //Rotate over X axis - only for Potato PCs configured to high quality
        RotateObj(Ist);
            Decorations[r_x + Dec_Eq, r_y + Dec_Eq] = 1;
            
            }
            // Stored on the pair branch too, where r_x and r_y were drawn but not used, so the
            // next pair anchors to that cell. On the first iteration LastX and LastY hold their
            // starting values.
            LastX = r_x;
            LastY = r_y;

        }
    }

    void StoneGenerate()
    {
        Debug.Log("StonesPlaced");
        // 181 stones, or 46 on low quality.
        int n = 180;
        //Generate 4x less objects on Potato PCs configured for low quality
        if (MainButtons.LowQuality)
        {
            n /= 4;
        }
        for (int i = 0; i <= n; i++)
        {
            int ch = Random.Range(1, 101);
            int r_x = Random.Range(-200, 200);
            int r_y = Random.Range(-80, 80);
            while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1)
            {
                r_x = Random.Range(-200, 200);
                r_y = Random.Range(-80, 80);
            }
            // stone1, stone2 and stone3 take 30% each and stone4 10%. Only stone2 sits at z 10.
            if (ch <= 30)
            {
                Ist=Instantiate(stone1, new Vector3(r_x, r_y, -0.5f), transform.rotation);
            }
            else if (ch <= 60)
            {
                Ist = Instantiate(stone2, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 90)
            {
                Ist=Instantiate(stone3, new Vector3(r_x, r_y, -0.5f), transform.rotation);
            }
            else if (ch <= 100)
            {
                Ist=Instantiate(stone4, new Vector3(r_x, r_y, -0.5f), transform.rotation);
            }
            Decorations[r_x + Dec_Eq, r_y + Dec_Eq] = 1;

            //For mediums - 2x2 -> mark surrounding areas as occupied
            if (ch>30 && ch<=60) 
            {
                Decorations[r_x + 1 + Dec_Eq, r_y + Dec_Eq] = 1;
                Decorations[r_x - 1 + Dec_Eq, r_y + Dec_Eq] = 1;
                Decorations[r_x + Dec_Eq, r_y - 1 + Dec_Eq] = 1;
                Decorations[r_x + Dec_Eq, r_y + 1 + Dec_Eq] = 1;

            }
        }
    }

    void GrassGenerate()
    {
        Debug.Log("GrassAndLeavesPlaced");
        // 2301 tufts, or 576 on low quality.
        int n = 2300;
        //Generate 4x less objects on Potato PCs configured for low quality
        if (MainButtons.LowQuality)
        {
            n /= 4;
        }
        for (int i = 0; i <= n; i++)
        {
            int ch = Random.Range(1, 101);
            int r_x = Random.Range(-200, 200);
            int r_y = Random.Range(-80, 80);
            while (Decorations[r_x + Dec_Eq, r_y + Dec_Eq] == 1)
            {
                r_x = Random.Range(-200, 200);
                r_y = Random.Range(-80, 80);
            }
            // The seven grass kinds take 14% each, and leaf1 and leaf2 take 1% each.
            if (ch <= 14)
            {
                Ist=Instantiate(grass1, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 28)
            {
                Ist=Instantiate(grass2, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 42)
            {
                Ist=Instantiate(grass3, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 56)
            {
                Ist=Instantiate(grass4, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 70)
            {
                Ist=Instantiate(smallgrass1, new Vector3(r_x, r_y,10), transform.rotation);
            }
            else if (ch <= 84)
            {
                Ist=Instantiate(smallgrass2, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 98)
            {
                Ist=Instantiate(smallgrass3, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 99)
            {
                Ist=Instantiate(leaf1, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            else if (ch <= 100)
            {
                Ist=Instantiate(leaf2, new Vector3(r_x, r_y, 10), transform.rotation);
            }
            //Rotate over X axis - only for Potato PCs configured to high quality
            RotateObj(Ist);
            Decorations[r_x + Dec_Eq, r_y + Dec_Eq] = 1;

        } 
    }
}
