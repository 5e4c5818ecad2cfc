/*
 * Fades trees between the ball and this component's own object, using the same mechanism as the
 * camera-based variant but with different alpha values. The ray runs from the ball toward this
 * object's position rather than toward the camera. Checks run once per interval while putting, and
 * also at once whenever SetVertexCount or SetPosition changes listOfPos. Trees the ray stops
 * striking are restored to their original shaders at full opacity, and disabling the component
 * restores all of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DetectTreePuttTarget : MonoBehaviour {

    public LayerMask mask;
    public Shader leavesShader;
    public Shader treesShader;

    RaycastHit hit;
    public List<TreeData> listOfTrees = new List<TreeData>();
    Vector3 direction;
    Ray ray;
    private float dist;
    private Camera camera;
    private float timer = 0;
    private float interval = 1f;
    private LineRenderer lineRenderer;

    /// <summary>
    /// Point list resized by SetVertexCount and written by SetPosition.
    /// </summary>
    public List<Vector3> listOfPos = new List<Vector3>();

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

    private Color color;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        // Starting above the interval makes the first putting frame check at once.
        timer = interval + 1f;
    }

    void Update()
    {
        if (SimulationManager.Instance != null && TerrainManager.Instance != null && SimulationManager.Instance.IsPutting())
        {
            // If a frame is longer than the interval, the threshold rises to that frame time, so
            // at most one check runs per frame.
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

    /// <summary>
    /// Resizes listOfPos to count, padding with zero vectors or trimming from the end; count 5 on 3
    /// entries adds two (0,0,0) points. Then it runs a fade check at once. Unity exceptions are
    /// logged in red rich text instead of propagating.
    /// </summary>
    public void SetVertexCount(int count)
    {
        try
        {
            if (listOfPos.Count <= count)
            {
                int missing = count - listOfPos.Count;
                for (int i = 0; i < missing; i++)
                {
                    listOfPos.Add(new Vector3());
                }
            }
            else
            {
                while (listOfPos.Count > count)
                {
                    listOfPos.RemoveAt(listOfPos.Count - 1);
                }
            }
            UpdateColliders();
        }
        catch (UnityException e)
        {
            Debug.Log("<color=red>" + e.Message + "</color>");
        }
    }

    public void SetPosition(int index, Vector3 position)
    {
        try
        {
            // Only indices already within listOfPos are written and followed by a check; an index
            // at or past the count does nothing.
            if (listOfPos.Count > index)
            {
                listOfPos[index] = position;

                UpdateColliders();
            }
        }
        catch (UnityException e)
        {
            Debug.Log("<color=red>" + e.Message + "</color>");
        }
    }

    void UpdateColliders()
    {
        List<GameObject> objs = GetColliders();
        for (int i = 0; i < objs.Count; i++)
        {
            TreeData td = new TreeData();
            td.treeObj = objs[i];
            // Renderer.material returns a per-renderer instance, so only this tree fades.
            td.treeMat = objs[i].GetComponent<Renderer>().material;
            td.originalTreeShader = td.treeMat.shader;

            var leaves = objs[i].transform.parent.Find("Leaves");
            if (leaves != null)
            {
                td.leavesMat = leaves.gameObject.GetComponent<Renderer>().material;
                td.originalLeavesShader = td.leavesMat.shader;
                td.leavesMat.shader = leavesShader;

                // The leaves' grandparent or great-grandparent name picks the alpha: 0.7 on
                // leavesShader for these families, treesShader at 0.45 for "Quebec", and otherwise
                // alpha unchanged.
                if (leaves.transform.parent.parent.parent.gameObject.name.Contains("Ireland") || leaves.transform.parent.parent.gameObject.name.Contains("Ireland") || leaves.transform.parent.parent.parent.gameObject.name.Contains("Tree01_LOD") || leaves.transform.parent.parent.gameObject.name.Contains("Tree01_LOD") || leaves.transform.parent.parent.parent.gameObject.name.Contains("Tree03_LOD") || leaves.transform.parent.parent.gameObject.name.Contains("Tree03_LOD"))
                {
                    color = td.leavesMat.color;
                    color.a = 0.7f;
                    td.leavesMat.color = color;
                }
                else if (leaves.transform.parent.parent.parent.gameObject.name.Contains("Quebec") || leaves.transform.parent.parent.gameObject.name.Contains("Quebec"))
                {
                    td.leavesMat.shader = treesShader;
                    color = td.leavesMat.color;
                    color.a = 0.45f;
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
                // Branches and trunk both fade to 0.28, more transparent than any leaves.
                color.a = 0.28f;
                td.branchMat.color = color;
            }

            td.treeMat.shader = treesShader;
            color = td.treeMat.color;
            color.a = 0.28f;
            td.treeMat.color = color;
            listOfTrees.Add(td);
        }
    }

    /// <summary>
    /// Puts each recorded part back to alpha 1 and its original shader, skipping leaf or branch
    /// parts that were not found when fading.
    /// </summary>
    private void TurnTreesBack(List<TreeData> trees)
    {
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
            if (td.branchMat != null)
            {
                color = td.branchMat.color;
                color.a = 1;
                td.branchMat.color = color;
                td.branchMat.shader = td.originalBranchShader;

            }
        }
    }

    /// <summary>
    /// Collects the "Leaves" sibling of each given tree, skipping trees without one.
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

        // Distance and direction run between the ball and this object, so only colliders lying
        // between them can be struck.
        direction = (Ball.Instance.transform.position - transform.position).normalized;
        dist = Mathf.Abs(Vector3.Distance(transform.position, Ball.Instance.transform.position));


        ray = new Ray(Ball.Instance.transform.position, -direction);
        if (Physics.Raycast(ray, out hit, dist, mask))
        {
            var objTree = hit.collider.transform;
            var objOld = hit.collider.transform;
            // Leaves, branches or a renderer-less hit resolve to the trunk sibling "Main_Tree",
            // then "MainTree"; any other rendered hit is the trunk itself.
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

        // All recorded trees except one still struck are restored; a miss or a new tree leaves
        // oldTrees empty, so every recorded tree is restored.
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
    /// Restores every faded tree, then empties the record.
    /// </summary>
    void OnDisable()
    {
        TurnTreesBack(listOfTrees);
        listOfTrees.Clear();
    }
}
