/*
 * Lays out obstacles in edit mode on a row and column grid inside a 2D box play area, taken from
 * either a LevelData or a PatternTypeData. Spawning works out a cell size from the play area and
 * spacing settings. It then instantiates one prefab per obstacle, maps each object's instance ID
 * to its ObstacleData in m_DictData, and places the object and its hit point label through
 * UpdateObstacle. Edits change those dictionary entries, and SaveDictToData writes them back to
 * the level if one is set, otherwise to the pattern. Patterns store coordinates relative to the
 * low corner of their row and column window, so every write to a pattern subtracts m_PatternRows.x
 * and m_PatternCols.x. The add methods do nothing until a spawn has set m_IsSpawn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LevelEditorController : MonoBehaviour
{
    [SerializeField]
    private Camera m_Camera;
    [SerializeField]
    private Transform m_ParentObj;
    [SerializeField]
    private Transform m_ParentHP;
    [SerializeField]
    private GameObject m_HitPointPrefab;
    /// <summary>
    /// Instantiated for obstacle types that show a hit point label; each copy is parented under
    /// m_ParentHP.
    /// </summary>
    [SerializeField]
    private int m_TotalRow;
    [SerializeField]
    private int m_TotalColumn;
    [SerializeField]
    private float m_Space;
    [SerializeField]
    private float m_SpaceAtBorder;
    [SerializeField]
    private BoxCollider2D m_PlayArea;
    /// <summary>
    /// When set, OnEnable (and Update, while in the editor) resizes m_PlayArea to the camera's
    /// visible width.
    /// </summary>
    [SerializeField]
    private bool m_IsScaleFitScreenWidth;
    [SerializeField]
    private AnchorByPlayArea[] m_AnchorsPlayArea;
    [SerializeField]
    private EVROVIA.LevelController m_LevelController;
    /// <summary>
    /// Shown or hidden on Start according to m_IsAutoHideDemoCanvas.
    /// </summary>
    [SerializeField]
    private GameObject[] m_CanvasObjects;
    [SerializeField]
    private bool m_IsAutoHideDemoCanvas;

    private LevelData m_LevelData;
    /// <summary>
    /// Last level seen by Update; a mismatch with m_LevelData clears the spawned objects.
    /// </summary>
    private LevelData m_OldLevelData;
    /// <summary>
    /// World size of one grid cell, set by SpawnLevel or SpawnPattern and used for every later
    /// placement and scale.
    /// </summary>
    private Vector2 m_GridSize;
    /// <summary>
    /// Gates NewOne, NewRow, NewCol and NewArea; set after a spawn and cleared by UnspawnLevel.
    /// </summary>
    private bool m_IsSpawn;
    private PatternTypeData m_Pattern;
    /// <summary>
    /// Inclusive row window of the active pattern, with x as the low row and y as the high row;
    /// pattern rows are stored minus x.
    /// </summary>
    private Vector2Int m_PatternRows;
    /// <summary>
    /// Inclusive column window of the active pattern, used in the same way as m_PatternRows.
    /// </summary>
    private Vector2Int m_PatternCols;
    /// <summary>
    /// Maps a spawned obstacle's instance ID to its ObstacleData in grid coordinates;
    /// SaveDictToData rebuilds the data arrays from these values.
    /// </summary>
    private Dictionary<int, ObstacleData> m_DictData = new Dictionary<int, ObstacleData>();
    /// <summary>
    /// Cache of obstacle types by Id, filled by ReloadData and read by GetObstacleTypeData.
    /// </summary>
    private Dictionary<int, ObstacleTypeData> m_ObstacleTypes = new Dictionary<int, ObstacleTypeData>();
    /// <summary>
    /// Holds both obstacle objects and their hit point labels, so ClearOldObstacles removes both.
    /// </summary>
    private List<GameObject> m_CurrentObstacles = new List<GameObject>();

    #region Unity Method
    void Start()
    {
        if (m_IsAutoHideDemoCanvas)
        {
            SetActiveCanvas(false);
        }
        else
        {
            SetActiveCanvas(true);
        }
    }

    void OnEnable()
    {
        if (m_IsScaleFitScreenWidth)
        {
            ScalePlayAreaFitScreenWidth();
        }
    }

    private void Update()
    {
        
        // SpawnLevel and SpawnPattern set both fields together, so this only clears obstacles when
        // m_LevelData is changed some other way.
        if (m_OldLevelData != m_LevelData)
        {
            m_OldLevelData = m_LevelData;
            ClearOldObstacles();
        }
        
        // Runs every Update in the editor so the play area keeps up with a changed Game view size.
        if (Application.isEditor && m_IsScaleFitScreenWidth)
        {
            ScalePlayAreaFitScreenWidth();
        }
    }
#endregion

#region Custom Method

    public void ReloadData()
    {
        // Loads every ObstacleTypeData asset under the Resources path "ObstacleType"; when two
        // share an Id, the later one in the array replaces the earlier one.
        ObstacleTypeData[] obsTypes = Resources.LoadAll<ObstacleTypeData>("ObstacleType");
        m_ObstacleTypes.Clear();
        for (int i = 0; i < obsTypes.Length; i++)
        {
            m_ObstacleTypes[obsTypes[i].Id] = obsTypes[i];
        }
    }

    public LevelData NewEmptyLevel(string levelName)
    {
        if(m_LevelData != null && m_LevelData.ObsData.Length > 0)
        {
        }
        return m_LevelData;
    }

    public void UnspawnLevel()
    {
        ClearOldObstacles();
        m_IsSpawn = false;
    }

    /// <summary>
    /// Cuts the level into pattern assets, three per band of three rows: columns -6..-3, -2..2 and
    /// 3..6. For example, with minRow 0, patterns 0–2 take rows 0..2 at D1 and patterns 3–5 take
    /// rows 3..5 at the next difficulty.
    /// </summary>
    public void SaveAllToPattern(PatternTypeData[] patterns, int minRow)
    {
        if (m_LevelData == null || patterns == null)
        {
            return;
        }
        Vector2Int rows = new Vector2Int(0,0);
        Vector2Int cols = new Vector2Int(0, 0);

        rows.x = minRow;
        rows.y = minRow + 2;
        PatternDifficult difficult = PatternDifficult.D1;

        for (int i = 0; i < patterns.Length; i++)
        {
            if(i % 3 == 0)
            {
                cols.x = -6;
                cols.y = -3;
            }
            else if (i % 3 == 1)
            {
                cols.x = -2;
                cols.y = 2;
            }
            else
            {
                cols.x = 3;
                cols.y = 6;
            }

            patterns[i].Difficult = difficult;

            SaveToPattern(patterns[i], rows, cols);

            // After the third pattern of a band, the row window moves up by three (0..2 becomes
            // 3..5) and difficulty steps to the next enum value.
            if(i % 3 == 2)
            {
                rows.x = rows.y + 1;
                rows.y = rows.x + 2;
                difficult++;
            }
        }
    }

    /// <summary>
    /// Copies clones of the level's obstacles that fall inside the inclusive window into the
    /// pattern, shifted to local coordinates. The window is also kept in fields so that later adds
    /// and saves use it. For example, cols -6..-3 and rows 3..5 give Width 4 and Height 3, and an
    /// obstacle at (4, -5) is stored as (1, 1).
    /// </summary>
    public void SaveToPattern(PatternTypeData patternData, Vector2Int rows, Vector2Int cols)
    {
        m_Pattern = patternData;
        m_PatternRows = rows;
        m_PatternCols = cols;

        if (m_LevelData != null && m_Pattern != null)
        {
            List<ObstacleData> obsData = new List<ObstacleData>();
            for (int i = 0; i < m_LevelData.ObsData.Length; i++)
            {
                ObstacleData data = m_LevelData.ObsData[i];
                if (data.Row >= rows.x && data.Row <= rows.y
                    && data.Col >= cols.x && data.Col <= cols.y)
                {

                    obsData.Add(data.Clone());
                }
            }

            m_Pattern.ObsData = obsData.ToArray();
            for (int i = 0; i < m_Pattern.ObsData.Length; i++)
            {
                m_Pattern.ObsData[i].Row -= m_PatternRows.x;
                m_Pattern.ObsData[i].Col -= m_PatternCols.x;
            }
            m_Pattern.Width = m_PatternCols.y - m_PatternCols.x + 1;
            m_Pattern.Height = m_PatternRows.y - m_PatternRows.x + 1;
            SetObjectDirty(m_Pattern);
            Debug.Log("width: " + m_Pattern.Width);
        }
        else
        {
            Debug.Log("something null");
        }
    }

    public void SpawnPattern(PatternTypeData patternData, Vector2Int rows, Vector2Int cols)
    {
        // Clears before the fields change, so objects from a level spawned earlier are removed.
        ClearOldObstacles();

        SetSceneDirty();
        SaveScene();
        if (m_ObstacleTypes.Count == 0)
        {
            ReloadData();
        }

        // A level spawned before is let go, so the save paths write to the pattern; m_OldLevelData
        // follows so that Update does not clear the pattern's obstacles.
        m_LevelData = null;
        m_OldLevelData = m_LevelData;
        m_Pattern = patternData;
        m_PatternRows = rows;
        m_PatternCols = cols;

        float sizeX = m_PlayArea.size.x;
        float sizeY = m_PlayArea.size.y;

        // Height in cell units: cells plus gaps between rows plus a border on both sides. For
        // example, 10 rows, space 0.1 and border 0.5 give 10 + 0.9 + 1 = 11.9, so an 11.9-high
        // play area yields 1.0 per cell.
        float gridHeightUnits = m_TotalRow + (m_TotalRow - 1) * m_Space + m_SpaceAtBorder * 2f;
        float gridWidthUnits = m_TotalColumn + (m_TotalColumn - 1) * m_Space
                               + m_SpaceAtBorder * 2f;

        m_GridSize = new Vector2(sizeX / gridWidthUnits, sizeY / gridHeightUnits);
        var obsData = patternData.ObsData;
        for (int i = 0; i < obsData.Length; i++)
        {
            ObstacleData data = obsData[i];
            ObstacleTypeData typeData = GetObstacleTypeData(data.TypeID);

            if (typeData != null)
            {
                // Pattern coordinates are local, so they are turned back into grid coordinates for
                // placement and for the dictionary, which holds grid coordinates.
                ObstacleData gridData = data.Clone();
                gridData.Row += rows.x;
                gridData.Col += cols.x;
                SpawnObstacle(gridData, typeData, i);
            }
        }
        m_IsSpawn = true;
    }

    /// <summary>
    /// Assigns the level before the null checks, so the level controller's CurrentLevel is set even
    /// when the method returns early.
    /// </summary>
    public void SpawnLevel(LevelData levelData)
    {
        m_LevelData = levelData;
        // Matching m_OldLevelData here keeps Update from clearing the obstacles about to be
        // spawned.
        m_OldLevelData = m_LevelData;
        m_LevelController.CurrentLevel = levelData;
        SetSceneDirty();
        SaveScene();

        if (m_LevelData == null)
        {
            Debug.LogError("No Level Data");
            return;
        }
            

        if (m_ParentObj == null)
        {
            Debug.LogError("No Parent object");
            return;
        }
            
        
        // Loads types lazily the first time; types added later are not picked up until ReloadData
        // runs again.
        if(m_ObstacleTypes.Count == 0)
        {
            ReloadData();
        }
        
        ClearOldObstacles();

        float sizeX = m_PlayArea.size.x;
        float sizeY = m_PlayArea.size.y;

        float gridHeightUnits = m_TotalRow + (m_TotalRow - 1) * m_Space + m_SpaceAtBorder * 2f;
        float gridWidthUnits = m_TotalColumn + (m_TotalColumn - 1) * m_Space
                               + m_SpaceAtBorder * 2f;

        m_GridSize = new Vector2(sizeX / gridWidthUnits, sizeY / gridHeightUnits);
        // An obstacle whose TypeID is not in the cache logs an error and is skipped, but it stays
        // in the level array.
        ObstacleData[] datas = m_LevelData.ObsData;
        for (int i = 0; i < datas.Length; i++)
        {
            ObstacleData data = datas[i];
            ObstacleTypeData typeData = GetObstacleTypeData(data.TypeID);
            
            if (typeData != null)
            {
                SpawnObstacle(data, typeData, i);
            }
        }
        m_IsSpawn = true;
    }

    /// <summary>
    /// Exchange sort by row, then column: each position i ends up holding the smallest remaining
    /// entry, so the result is ascending. The level is then respawned so the objects and dictionary
    /// match the new order.
    /// </summary>
    public void SortLevelByRow(LevelData levelData)
    {
        List<ObstacleData> data = new List<ObstacleData>(levelData.ObsData);
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i + 1; j < data.Count; j++)
            {
                if (data[i].Row > data[j].Row)
                {
                    ObstacleData temp = data[i];
                    data[i] = data[j];
                    data[j] = temp;
                }
                else if (data[i].Row == data[j].Row)
                {
                    if (data[i].Col > data[j].Col)
                    {
                        ObstacleData temp = data[i];
                        data[i] = data[j];
                        data[j] = temp;
                    }
                }
            }
        }

        levelData.ObsData = data.ToArray();
        SetObjectDirty(levelData);
        UnspawnLevel();
        SpawnLevel(levelData);
    }

    /// <summary>
    /// Same exchange sort as SortLevelByRow, but keyed by column and then row.
    /// </summary>
    public void SortLevelByCol(LevelData levelData)
    {
        List<ObstacleData> data = new List<ObstacleData>(levelData.ObsData);
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i + 1; j < data.Count; j++)
            {
                if (data[i].Col > data[j].Col)
                {
                    ObstacleData temp = data[i];
                    data[i] = data[j];
                    data[j] = temp;
                }
                else if (data[i].Col == data[j].Col)
                {
                    if (data[i].Row > data[j].Row)
                    {
                        ObstacleData temp = data[i];
                        data[i] = data[j];
                        data[j] = temp;
                    }
                }
            }
        }

        levelData.ObsData = data.ToArray();
        SetObjectDirty(levelData);
        UnspawnLevel();
        SpawnLevel(levelData);
    }

    /// <summary>
    /// Exchange sort keyed by TypeID, then row, then column.
    /// </summary>
    public void SortLevelByType(LevelData levelData)
    {
        List<ObstacleData> data = new List<ObstacleData>(levelData.ObsData);
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i + 1; j < data.Count; j++)
            {
                if (data[i].TypeID > data[j].TypeID)
                {
                    ObstacleData temp = data[i];
                    data[i] = data[j];
                    data[j] = temp;
                }
                else if (data[i].TypeID == data[j].TypeID)
                {
                    if (data[i].Row > data[j].Row)
                    {
                        ObstacleData temp = data[i];
                        data[i] = data[j];
                        data[j] = temp;
                    }
                    else if (data[i].Row == data[j].Row)
                    {
                        if (data[i].Col > data[j].Col)
                        {
                            ObstacleData temp = data[i];
                            data[i] = data[j];
                            data[j] = temp;
                        }
                    }
                }
            }
        }

        levelData.ObsData = data.ToArray();
        SetObjectDirty(levelData);
        UnspawnLevel();
        SpawnLevel(levelData);
    }

    /// <summary>
    /// The list holds the level's own ObstacleData objects, so the increment changes them in place;
    /// the respawn then moves every object up one row.
    /// </summary>
    public void AllRowUp(LevelData levelData)
    {
        List<ObstacleData> data = new List<ObstacleData>(levelData.ObsData);
        for (int i = 0; i < data.Count; i++)
        {
            data[i].Row += 1;
        }
        levelData.ObsData = data.ToArray();
        SetObjectDirty(levelData);
        UnspawnLevel();
        SpawnLevel(levelData);
    }

    /// <summary>
    /// Moves every obstacle down one row in place; rows can become negative.
    /// </summary>
    public void AllRowDown(LevelData levelData)
    {
        List<ObstacleData> data = new List<ObstacleData>(levelData.ObsData);
        for (int i = 0; i < data.Count; i++)
        {
            data[i].Row -= 1;
        }
        levelData.ObsData = data.ToArray();
        SetObjectDirty(levelData);
        UnspawnLevel();
        SpawnLevel(levelData);
    }

    /// <summary>
    /// Places an obstacle at (row, col). With isSetDirty it also writes the new cell into the
    /// dictionary entry and saves it to the level or pattern; without it, as called from
    /// SpawnObstacle, it only repositions. The object must be registered in m_DictData, or the
    /// lookup throws KeyNotFoundException.
    /// </summary>
    public void UpdateObstacle(GameObject obj, GameObject hpObj, int row, int col, bool isSetDirty)
    {
        if (isSetDirty)
        {
            UndoRecord("UpdateObstacle", obj, hpObj, m_LevelData, this);
        }
        ObstacleData data = m_DictData[obj.GetInstanceID()];
        ObstacleTypeData typeData = GetObstacleTypeData(data.TypeID);
        if (isSetDirty)
        {
            data.Row = row;
            data.Col = col;
            SaveDictToData();
        }

        // x stays at the play area's center, so column 0 is centered horizontally and columns can
        // be negative; y moves to the bottom edge plus half a cell, the center of row 0.
        Vector3 offSetVector = m_PlayArea.transform.position + (Vector3)m_PlayArea.offset;
        offSetVector.y -= m_PlayArea.size.y * 0.5f;
        offSetVector.y += m_GridSize.y * 0.5f;

        obj.name = typeData.name + " (" + row + ", " + col + ")";
        obj.transform.SetParent(m_ParentObj);
        obj.transform.localPosition = GetObstaclePosition(row, col, typeData.Width, typeData.Height, m_Space, m_GridSize, offSetVector);
        if (hpObj != null)
        {
            RectTransform hp = hpObj.GetComponent<RectTransform>();
            // The obstacle prefab's first child marks where the label goes; the label is projected
            // to that point in screen space.
            Transform obsHpRect = obj.transform.GetChild(0);
            hp.SetParent(m_ParentHP);
            SetRectTransformPosition(hp, obsHpRect.position, m_Camera);
        }
    }

    /// <summary>
    /// Writes the hit point into the dictionary entry even when isSetDirty is false; only the save
    /// to the asset depends on the flag.
    /// </summary>
    public void UpdateObstacle(GameObject obj, GameObject hpObj, int hitPoint, bool isSetDirty)
    {
        if (isSetDirty)
        {
            UndoRecord("UpdateObstacle", obj, hpObj, m_LevelData, this);
        }
        ObstacleData data = m_DictData[obj.GetInstanceID()];
        data.HitPoint = hitPoint;
        if (isSetDirty)
        {
            SaveDictToData();
        }
        
        if(hpObj != null)
        {
            Text text = hpObj.GetComponent<Text>();
            text.text = hitPoint.ToString();
        }
    }

    /// <summary>
    /// Removes the mapping first so that SaveDictToData rebuilds the data without this obstacle,
    /// then destroys the object and its label.
    /// </summary>
    public void DeleteObstacle(GameObject obj, GameObject hpObj)
    {
        UndoRecord("DeleteObstacle", m_LevelData, this);
        m_DictData.Remove(obj.GetInstanceID());
        SaveDictToData();
        DestroyImmediate(obj);
        DestroyImmediate(hpObj);
    }

    public void DeleteObstacles(GameObject[] objs)
    {
        UndoRecord("DeleteObstacle", m_LevelData, this);

        for (int i = 0; i < objs.Length; i++)
        {
            GameObject obj = objs[i];
            m_DictData.Remove(obj.GetInstanceID());
            // Each object's label is found through its ObstacleBehaviour, so every element must
            // carry that component.
            DestroyImmediate(obj.GetComponent<ObstacleBehaviour>().HitPointObj);
            DestroyImmediate(obj);
        }

        SaveDictToData();
    }

    public void NewOne(int typeID, int hp, int row, int col)
    {
        if (!m_IsSpawn)
            return;
        UndoRecord("NewOne", m_LevelData, this);
        NewObstacle(typeID, hp, row, col);
    }

    /// <summary>
    /// Adds one obstacle per column from minCol to maxCol inclusive; nothing is added when minCol
    /// is greater than maxCol.
    /// </summary>
    public void NewRow(int typeID, int hp, int row, int minCol, int maxCol)
    {
        if (!m_IsSpawn)
            return;

        UndoRecord("NewRow", m_LevelData, this);

        for (int i = minCol; i <= maxCol; i++)
        {
            NewObstacle(typeID, hp, row, i);
        }
    }

    public void NewCol(int typeID, int hp, int col, int minRow, int maxRow)
    {
        if (!m_IsSpawn)
            return;

        UndoRecord("NewCol", m_LevelData, this);

        for (int i = minRow; i <= maxRow; i++)
        {
            NewObstacle(typeID, hp, i, col);
        }
    }

    /// <summary>
    /// Fills the inclusive rectangle row by row; for example, rows 0..1 and cols 2..3 add four
    /// obstacles.
    /// </summary>
    public void NewArea(int typeID, int hp, int minRow, int maxRow, int minCol, int maxCol)
    {
        if (!m_IsSpawn)
            return;

        UndoRecord("NewArea", m_LevelData, this);
        for (int i = minRow; i <= maxRow; i++)
        {
            for (int j = minCol; j <= maxCol; j++)
            {
                NewObstacle(typeID, hp, i, j);
            }
        }
    }

#endregion

#region Privare Method

    private void SetActiveCanvas(bool isActive)
    {
        for (int i = 0; i < m_CanvasObjects.Length; i++)
        {
            GameObject obj = m_CanvasObjects[i];
            // Null entries in the array are skipped, and objects already in the wanted state are
            // left untouched.
            if (obj != null)
            {
                if (obj.activeSelf != isActive)
                {
                    obj.SetActive(isActive);
                }
            }
        }
    }

    private void ScalePlayAreaFitScreenWidth()
    {
        // Visible width of an orthographic camera: for example, size 5 and aspect 0.5625 give
        // 5.625.
        float screenWidth = m_Camera.orthographicSize * m_Camera.aspect * 2f;
        Vector2 playArea = m_PlayArea.size;
        // Keeps the play area's aspect ratio: 10 × 15 (ratio 1.5) becomes 5.625 × 8.4375 in that
        // example.
        float ratio = playArea.y / playArea.x;
        playArea.x = screenWidth;
        playArea.y = screenWidth * ratio;
        m_PlayArea.size = playArea;
        for (int i = 0; i < m_AnchorsPlayArea.Length; i++)
        {
            // Each anchor is told the new play area size after the resize.
            m_AnchorsPlayArea[i].UpdatePlayArea();
        }
    }

    /// <summary>
    /// Builds the obstacle and appends it to the level, or to the pattern when no level is set. An
    /// unknown typeID logs an error and adds nothing.
    /// </summary>
    private void NewObstacle(int typeID, int hp, int row, int col)
    {
        ObstacleTypeData typeData = GetObstacleTypeData(typeID);
        if (typeData != null)
        {
            ObstacleData data = new ObstacleData();
            data.TypeID = typeID;
            data.Row = row;
            data.Col = col;
            data.HitPoint = hp;
            if (m_LevelData != null)
            {
                // Copying the array and rebuilding it on each call keeps the asset's ObsData an
                // array; the spawned object shares this same ObstacleData instance.
                List<ObstacleData> obsData = new List<ObstacleData>(m_LevelData.ObsData);
                obsData.Add(data);
                int newIndex = obsData.Count - 1;
                m_LevelData.ObsData = obsData.ToArray();
                SetObjectDirty(m_LevelData);

                SpawnObstacle(data, typeData, newIndex);
            }
            else if (m_Pattern != null)
            {
                // The pattern stores a clone in local coordinates, while the spawned object and
                // dictionary keep the grid-coordinate original.
                ObstacleData clone = data.Clone();
                clone.Row -= m_PatternRows.x;
                clone.Col -= m_PatternCols.x;
                List<ObstacleData> obsData = new List<ObstacleData>(m_Pattern.ObsData);
                obsData.Add(clone);
                int newIndex = obsData.Count - 1;
                SpawnObstacle(data, typeData, newIndex);

                m_Pattern.ObsData = obsData.ToArray();
                m_Pattern.Width = m_PatternCols.y - m_PatternCols.x + 1;
                m_Pattern.Height = m_PatternRows.y - m_PatternRows.x + 1;
                SetObjectDirty(m_Pattern);
            }
        }
    }

    private void UndoRecord(string title, Object obj)
    {

    }

    private void UndoRecord(string title, params Object[] objs)
    {
        
    }

    private void DestroyWithUndoRecord(Object obj)
    {
        
    }

    /// <summary>
    /// Rebuilds the data array from the dictionary values rather than editing it in place.
    /// </summary>
    private void SaveDictToData()
    {
        List<ObstacleData> data = new List<ObstacleData>(m_DictData.Values);

        if (m_LevelData != null)
        {
            m_LevelData.ObsData = data.ToArray();
            SetObjectDirty(m_LevelData);
        }
        else if(m_Pattern != null)
        {
            // Pattern entries are cloned before the shift, so the dictionary keeps grid
            // coordinates for later edits.
            m_Pattern.ObsData = new ObstacleData[data.Count];
            for (int i = 0; i < m_Pattern.ObsData.Length; i++)
            {
                m_Pattern.ObsData[i] = data[i].Clone();
                m_Pattern.ObsData[i].Row -= m_PatternRows.x;
                m_Pattern.ObsData[i].Col -= m_PatternCols.x;
            }
            m_Pattern.Width = m_PatternCols.y - m_PatternCols.x + 1;
            m_Pattern.Height = m_PatternRows.y - m_PatternRows.x + 1;
            SetObjectDirty(m_Pattern);
        }
    }


    /// <summary>
    /// Creates the object for one obstacle and sizes it to cover Width × Height cells. It registers
    /// the object and calls both UpdateObstacle overloads to place it and show its hit points.
    /// </summary>
    private void SpawnObstacle(ObstacleData data, int row, int col, ObstacleTypeData typeData, int index)
    {
        GameObject obj = Instantiate(typeData.Prefab);
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        Sprite sprite = spriteRenderer.sprite;

        // Simple sprites are fitted by scale, taking the object's z rotation into account.
        if (spriteRenderer.drawMode == SpriteDrawMode.Simple)
        {
            float eulerZ = obj.transform.eulerAngles.z;
            obj.transform.localScale = TransformHelper.GetScaleSpriteFit(sprite, m_GridSize, typeData.Width, typeData.Height, m_Space, eulerZ);
        }
        else
        {
            // Sliced or tiled sprites are sized rather than scaled: at scale 0.5 the doubled
            // collider and sprite sizes come out at the grid-fit size in world units.
            obj.transform.localScale = Vector3.one * 0.5f;
            BoxCollider2D boxCollider = obj.GetComponent<BoxCollider2D>();
            Vector3 size = TransformHelper.GetSizeGridsFit(m_GridSize, typeData.Width, typeData.Height, m_Space);

            boxCollider.size = size * 2f;
            spriteRenderer.size = size * 2f;

            if (typeData.Shadow.IsContain)
            {
                // The shadow is expected as the second child and gets the undoubled size.
                SpriteRenderer shadowSpriteRender = obj.transform.GetChild(1).GetComponent<SpriteRenderer>();
                shadowSpriteRender.size = size;
            }
        }
        
        m_CurrentObstacles.Add(obj);
        // Registration has to come before the UpdateObstacle calls below, which look the object up
        // by instance ID.
        m_DictData[obj.GetInstanceID()] = data;
        GameObject hpObj = null;
        ObstacleBehaviour behaviour = obj.AddComponent<ObstacleBehaviour>();
        behaviour.LevelEditor = this;
        behaviour.Row = row;
        behaviour.Column = col;
        behaviour.HitPoint = data.HitPoint;
        // Only type Ids below 100 or from 200 to 299 get a hit point label; for example, Id 150
        // gets none, and the label update is then skipped.
        if(typeData.Id < 100 || (typeData.Id >= 200 && typeData.Id < 300))
        {
            hpObj = Instantiate(m_HitPointPrefab);
            m_CurrentObstacles.Add(hpObj);
            behaviour.HitPointObj = hpObj;
        }
        UpdateObstacle(obj, hpObj, row, col, false);
        UpdateObstacle(obj, hpObj, data.HitPoint, false);
    }

    private void SpawnObstacle(ObstacleData data, ObstacleTypeData typeData, int index)
    {
        // Places the obstacle at the row and column stored in its own data.
        SpawnObstacle(data, data.Row, data.Col, typeData, index);
    }

    private void ClearOldObstacles()
    {
        // Destroys both obstacles and labels immediately, which also works in edit mode; the level
        // and pattern arrays are left unchanged.
        for (int i = 0; i < m_CurrentObstacles.Count; i++)
        {
            DestroyImmediate(m_CurrentObstacles[i]);
        }
        m_CurrentObstacles.Clear();
        m_DictData.Clear();
    }

    private void SetInspectorSelect(GameObject obj)
    {
    }
    
    private void SetObjectDirty(ScriptableObject obj)
    {
    }

    private void SetSceneDirty()
    {
    }

    private void SaveAssets()
    {
    }

    private void SaveScene()
    {
    }

    /// <summary>
    /// Returns null after logging when the Id is not cached, and each caller skips that obstacle.
    /// </summary>
    private ObstacleTypeData GetObstacleTypeData(int typeID)
    {
        if(m_ObstacleTypes.ContainsKey(typeID))
        {
            return m_ObstacleTypes[typeID];
        }
        else
        {
            Debug.LogError("No Obstacle has ID: " + typeID);
            return null;
        }
    }

    /// <summary>
    /// Returns the center of a block whose lower-left cell is (row, col). For example, with width
    /// 2, space 0.1 and cell 1: widthF = 2.1, and col 3 gives 3 + 0.55 + 0.3 = 3.85 from the
    /// offset.
    /// </summary>
    private Vector3 GetObstaclePosition(int row, int col, int width, int height, float space, Vector2 gridSize, 
                                        Vector2 offSet)
    {
        float widthF = width + ((width - 1) * space);
        float heightF = height + ((height - 1) * space);
        float posX = offSet.x + col * gridSize.x + ((widthF - 1) * gridSize.x) * 0.5f;
        // Adds the gaps between cell 0 and this cell; for negative cells the term is negative,
        // which keeps spacing symmetric about 0.
        if (col != 0)
        {
            posX += (col * space) * gridSize.x;
        }
        float posY = offSet.y + row * gridSize.y + ((heightF - 1) * gridSize.y) * 0.5f;
        if (row != 0)
        {
            posY += (row * space) * gridSize.y;
        }
        return new Vector3(posX, posY, 0);
    }

    /// <summary>
    /// Scale that stretches a sprite over width cells plus their inner gaps; for example, width 2,
    /// cell 1 and space 0.1 give 2.1, which is scale 2.1 for a sprite one unit wide.
    /// </summary>
    private Vector3 GetScaleSpriteFit(Sprite sprite, Vector2 gridSize, int width, int height, float space)
    {
        float sizeWidth = (width * gridSize.x) + ((width - 1) * space) * gridSize.x;
        float sizeHeight = (height * gridSize.y) + ((height - 1) * space) * gridSize.y;
        float scaleX = sizeWidth / sprite.bounds.size.x;
        float scaleY = sizeHeight / sprite.bounds.size.y;
        return new Vector3(scaleX, scaleY, 1);
    }

    /// <summary>
    /// Projects the world point to the screen with Camera.main, then converts it to the parent
    /// rect's local space with the given camera. The parent must be a RectTransform, or the cast
    /// throws.
    /// </summary>
    private void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
    {
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 movePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)rectT.parent, screenPoint, camera, out movePos);
        rectT.anchoredPosition = movePos;
        rectT.localScale = new Vector3(1, 1, 1);
    }

#endregion

}
