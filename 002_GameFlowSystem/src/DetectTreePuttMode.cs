/*
 * While the simulation reports putting, a timed check casts a ray from the ball back toward the
 * game camera. When the ray strikes a tree on the masked layers, that tree's trunk, branch and
 * leaf materials get substitute shaders and lower alpha so the ball stays visible. Each faded tree
 * is kept in listOfTrees with its original shaders. On a later check, any recorded tree the ray no
 * longer strikes is restored and dropped. Disabling the component restores every recorded tree.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DetectTreePuttMode : MonoBehaviour {

    /// <summary>
    /// Layers the ball-to-camera raycast can hit; only colliders on these layers are treated as
    /// trees.
    /// </summary>
    public LayerMask mask;
    /// <summary>
    /// Shader put on the leaf material of a faded tree; leaves under a name containing "Quebec" get
    /// treesShader instead.
    /// </summary>
    public Shader leavesShader;
    /// <summary>
    /// Shader put on the trunk and branch materials of a faded tree.
    /// </summary>
    public Shader treesShader;

    RaycastHit hit;
    /// <summary>
    /// Trees currently faded, each with the material instances and original shaders needed to undo
    /// the change. GetColliders rebuilds it so it keeps only trees the ray still strikes.
    /// </summary>
    public List<TreeData> listOfTrees = new List<TreeData>();
    Vector3 direction;
    Ray ray;
    private float dist;
    private Camera camera;
    /// <summary>
    /// Seconds since the last check; compared against interval in Update.
    /// </summary>
    private float timer = 0;
    private float interval = 1f;
    private LineRenderer lineRenderer;

    public List<Vector3> listOfPos = new List<Vector3>();

    /// <summary>
    /// Record of one faded tree: the trunk object, the per-renderer materials that were altered,
    /// and the shaders they had before, which TurnTreesBack puts back.
    /// </summary>
    [System.Serializable]
    public class TreeData
    {
        public GameObject treeObj;
        public Material leavesMat;
        public Material branchMat;
        public Material treeMat;
        public Shader originalTreeShader;
        public Shader originalLeavesShader;
        public Shader originalBranchShader;
    }

    /// <summary>
    /// Scratch value shared by fading and restoring. Color is a struct, so each alpha change must
    /// be written back to the material.
    /// </summary>
    private Color color;

    public static DetectTreePuttMode _instance;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        // Starting above the interval makes the first putting frame run a check at once instead of
        // waiting a full second.
        timer = interval + 1f;
    }

    void Update()
    {
        // Outside putting, or before both managers exist, timer is not advanced and keeps its
        // value until putting resumes.
        if(SimulationManager.Instance != null && TerrainManager.Instance != null && SimulationManager.Instance.IsPutting())
        {
            // A frame longer than the interval raises the threshold to that frame time. With
            // interval 1 and 0.25 s frames, timer reads 0.25, 0.5, 0.75 and 1.0 after the firing
            // frame, so the fifth frame fires again: one check per second.
            float newinterval = interval;
            if (Time.deltaTime > newinterval)
            {
                newinterval = Time.deltaTime;
            }

            if (timer >= newinterval)
            {
                timer = 0;
                UpdateColliders();
            }
            timer += Time.deltaTime;
        }
    }

    void UpdateColliders()
    {
        // Only trees not already in listOfTrees come back, so each tree is faded once and its
        // original shader is captured before any change.
        List<GameObject> objs = GetColliders();
        for (int i = 0; i < objs.Count; i++)
        {
            TreeData td = new TreeData();
            td.treeObj = objs[i];
            // Renderer.material gives this renderer its own material instance, so the fade touches
            // only this tree and not others sharing the asset.
            td.treeMat = objs[i].GetComponent<Renderer>().material;
            td.originalTreeShader = td.treeMat.shader;

            // Leaves and branches are found as siblings of the trunk under the same parent.
            var leaves = objs[i].transform.parent.Find("Leaves");
            if (leaves != null)
            {
                td.leavesMat = leaves.gameObject.GetComponent<Renderer>().material;
                td.originalLeavesShader = td.leavesMat.shader;
                td.leavesMat.shader = leavesShader;

                // The leaves' grandparent or great-grandparent name picks the look. These families
                // keep leavesShader at alpha 0.4, "Quebec" leaves switch to treesShader at 0.35,
                // and any other leaves keep leavesShader with their alpha unchanged.
                if (leaves.transform.parent.parent.parent.gameObject.name.Contains("Ireland") || leaves.transform.parent.parent.gameObject.name.Contains("Ireland") || leaves.transform.parent.parent.parent.gameObject.name.Contains("Tree01_LOD") || leaves.transform.parent.parent.gameObject.name.Contains("Tree01_LOD") || leaves.transform.parent.parent.parent.gameObject.name.Contains("Tree03_LOD") || leaves.transform.parent.parent.gameObject.name.Contains("Tree03_LOD"))
                {
                    color = td.leavesMat.color;
                    color.a = 0.4f;
                    td.leavesMat.color = color;
                }
                else if (leaves.transform.parent.parent.parent.gameObject.name.Contains("Quebec") || leaves.transform.parent.parent.gameObject.name.Contains("Quebec"))
                {
                    td.leavesMat.shader = treesShader;
                    color = td.leavesMat.color;
                    color.a = 0.35f;
                    td.leavesMat.color = color;
                }
            }

            var branches = objs[i].transform.parent.Find("Branches");
            if (branches != null)
            {
                td.branchMat = branches.gameObject.GetComponent<Renderer>().material;
                td.originalBranchShader = td.branchMat.shader;
                td.branchMat.shader = treesShader;
                color = td.branchMat.color;
                color.a = 0.4f;
                td.branchMat.color = color;
            }

            td.treeMat.shader = treesShader;
            color = td.treeMat.color;
            color.a = 0.4f;
            td.treeMat.color = color;
            listOfTrees.Add(td);
        }
    }

    private void TurnTreesBack(List<TreeData> trees)
    {
        // Each recorded material goes back to full opacity (alpha 1) and its original shader. Leaf
        // and branch parts are restored only if they were found when fading.
        foreach (TreeData td in trees)
        {
            color = td.treeMat.color;
            color.a = 1;
            td.treeMat.color = color;
            td.treeMat.shader = td.originalTreeShader;

            if (td.leavesMat != null)
            {
                td.leavesMat.shader = td.originalLeavesShader;
                color = td.leavesMat.color;
                color.a = 1;
                td.leavesMat.color = color;
            }
            if(td.branchMat != null)
            {
                color = td.branchMat.color;
                color.a = 1;
                td.branchMat.color = color;
                td.branchMat.shader = td.originalBranchShader;
            }
        }
    }

    /// <summary>
    /// Collects the "Leaves" sibling of each given tree, skipping trees whose parent has none.
    /// </summary>
    private List<GameObject> GetLeaves(List<GameObject> trees)
    {
        List<GameObject> leaves = new List<GameObject>();
        foreach (GameObject t in trees)
        {
            var trans = t.transform.parent.Find("Leaves");
            if (trans != null)
                leaves.Add(trans.gameObject);
        }
        return leaves;
    }

    private List<GameObject> GetColliders()
    {
        List<GameObject> foundtrees = new List<GameObject>();

        List<GameObject> oldTrees = new List<GameObject>();

        camera = CameraController.Instance.GetComponent<Camera>();

        direction = (Ball.Instance.transform.position - camera.transform.position).normalized;
        dist = Mathf.Abs(Vector3.Distance(camera.transform.position, Ball.Instance.transform.position));

        // The ray runs from the ball toward the camera and is cut off at their distance, so only
        // objects between the two count.
        ray = new Ray(Ball.Instance.transform.position, -direction);

        

        if (Physics.Raycast(ray, out hit, dist, mask))
        {
            Debug.DrawLine(ray.origin, hit.point, Color.red, 2);
            var objTree = hit.collider.transform;
            var objOld = hit.collider.transform;
            // A hit on leaves, branches or a collider without a renderer is redirected to the
            // trunk sibling "Main_Tree", falling back to "MainTree". A hit on any other rendered
            // collider is taken as the trunk itself.
            if(objTree.GetComponent<Renderer>() == null || objTree.name.Contains("Leaves") || objTree.name.Contains("Branches"))
            {
                objTree = objTree.transform.parent.Find("Main_Tree");
            }
            if(objTree == null)
            {
                objTree = objOld.transform.parent.Find("MainTree");
            }

            if (objTree != null)
            {
                // A single raycast strikes at most one tree, so foundtrees and oldTrees each end
                // with zero or one entry.
                if (!listOfTrees.Select(t => t.treeObj).Contains(objTree.gameObject))
                {
                    foundtrees.Add(objTree.gameObject);
                }
                else
                {
                    oldTrees.Add(objTree.gameObject);
                }
            }
        }

        // Every recorded tree except one still struck is restored and removed. With no hit, or a
        // hit on a new tree, oldTrees is empty and all recorded trees are restored.
        if (oldTrees.Count < listOfTrees.Count)
        {
            List<TreeData> treesToRestore = listOfTrees.Where(t => !oldTrees.Contains(t.treeObj)).ToList();
            TurnTreesBack(treesToRestore);
            listOfTrees = listOfTrees.Where(t => oldTrees.Contains(t.treeObj)).ToList();
        }
        foundtrees = foundtrees.Distinct().ToList();
        return foundtrees;
    }

    /// <summary>
    /// Same search and restore as GetColliders, without the debug line.
    /// </summary>
    private List<GameObject> GetPuttModeColliders()
    {
        List<GameObject> foundtrees = new List<GameObject>();

        List<GameObject> oldTrees = new List<GameObject>();

        camera = CameraController.Instance.GetComponent<Camera>();

        direction = (Ball.Instance.transform.position - camera.transform.position).normalized;
        dist = Mathf.Abs(Vector3.Distance(camera.transform.position, Ball.Instance.transform.position));

        ray = new Ray(Ball.Instance.transform.position, -direction);

        if (Physics.Raycast(ray, out hit, dist, mask))
        {
            var objTree = hit.collider.transform;
            var objOld = hit.collider.transform;
            if (objTree.GetComponent<Renderer>() == null || objTree.name.Contains("Leaves") || objTree.name.Contains("Branches"))
            {
                objTree = objTree.transform.parent.Find("Main_Tree");
            }
            if (objTree == null)
            {
                objTree = objOld.transform.parent.Find("MainTree");
            }

            if (objTree != null)
            {
                if (!listOfTrees.Select(t => t.treeObj).Contains(objTree.gameObject))
                {
                    foundtrees.Add(objTree.gameObject);
                }
                else
                {
                    oldTrees.Add(objTree.gameObject);
                }
            }
        }

        if (oldTrees.Count < listOfTrees.Count)
        {
            List<TreeData> treesToRestore = listOfTrees.Where(t => !oldTrees.Contains(t.treeObj)).ToList();
            TurnTreesBack(treesToRestore);
            listOfTrees = listOfTrees.Where(t => oldTrees.Contains(t.treeObj)).ToList();
        }
        foundtrees = foundtrees.Distinct().ToList();
        return foundtrees;
    }

    /// <summary>
    /// Restores every faded tree so none stays transparent while the component is off, then empties
    /// the record.
    /// </summary>
    void OnDisable()
    {
        TurnTreesBack(listOfTrees);
        listOfTrees.Clear();
    }
}
