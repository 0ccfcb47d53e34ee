/*
 * Divides one road piece into a grid of spawn slots (columns by rows) and picks slots for coins,
 * pickups, obstacles and the passenger-saver event. Picking relies on two shared flag arrays,
 * IsLanesFull and IsRowsFull, which stop a taken lane or row from being reused. Each Select method
 * writes its verdict and a world position into the ObstructionSystem, which reads them afterward.
 * Enabling the component clears the flags and rebuilds the grid, so every reuse starts with free
 * slots. Once the main camera has passed the piece, it activates the next part through the
 * ThemeGenerator, hands itself back for recycling and disables itself.
 */
using UnityEngine;

/// <summary>
/// ColumnCount and RowCount must not exceed 4. The occupancy arrays always hold four entries, and
/// LanePositions is a Vector4, so a lane or row index above 3 falls outside them.
/// </summary>
sealed class RoadBehaviour : MonoBehaviour {
    #region Private Variables

    [SerializeField]
    private Vector2 roadScale;
    [SerializeField]
    private int columnCount;
    [SerializeField]
    private int rowCount;
    [SerializeField]
    private Vector4 lanePositions;
    [SerializeField]
    private int roadNumber;
    [SerializeField]
    private bool isLastPart;
    [SerializeField]
    private ThemeSystem.Themes theme;
    [SerializeField]
    private ThemeGenerator themeGenScript;
    [SerializeField]
    private ObstacleGenerator obstacleGenScript;
    [SerializeField]
    private ObstructionSystem obstructionSystemScript;
    [SerializeField]
    private PassengerSaverControls passengerSaverControl;

    #endregion

    #region Internal Variables

    /// <summary>
    /// Indexed [column, row]. PopulateGrids fills it with each slot's lane x, its row-centre z and
    /// its indices.
    /// </summary>
    internal ObstructionSystem.GridProperties[,] Grids;
    /// <summary>
    /// The slot last looked up by a Select method, read right away to build SelectedGridPos.
    /// </summary>
    internal ObstructionSystem.GridProperties SelectedGrid;

    #endregion

    #region Public Variables

    internal Vector2 RoadScale {
        get {
            return roadScale;
        }
        set {
            roadScale = value;
        }
    }
    internal int ColumnCount {
        get {
            return columnCount;
        }
        set {
            columnCount = value;
        }
    }
    internal int RowCount {
        get {
            return rowCount;
        }
        set {
            rowCount = value;
        }
    }
    internal Vector4 LanePositions {
        get {
            return lanePositions;
        }
        set {
            lanePositions = value;
        }
    }
    internal int RoadNumber {
        get {
            return roadNumber;
        }
        set {
            roadNumber = value;
        }
    }
    internal bool IsLastPart {
        get {
            return isLastPart;
        }
        set {
            isLastPart = value;
        }
    }
    internal ThemeSystem.Themes Theme {
        get {
            return theme;
        }
        set {
            theme = value;
        }
    }
    internal ThemeGenerator ThemeGenScript {
        get {
            return themeGenScript;
        }
        set {
            themeGenScript = value;
        }
    }
    internal ObstacleGenerator ObstacleGenScript {
        get {
            return obstacleGenScript;
        }
        set {
            obstacleGenScript = value;
        }
    }
    internal ObstructionSystem ObstructionSystemScript {
        get {
            return obstructionSystemScript;
        }
        set {
            obstructionSystemScript = value;
        }
    }
    internal PassengerSaverControls PassengerSaverControl {
        get {
            return passengerSaverControl;
        }
        set {
            passengerSaverControl = value;
        }
    }
    /// <summary>
    /// A set flag means that lane or row already holds something on this piece. Only ResetGrids and
    /// PopulateGrids clear the flags.
    /// </summary>
    internal bool[] IsLanesFull { get; set; }
    internal bool[] IsRowsFull { get; set; }
    /// <summary>
    /// Results of the latest pick. Every Select call overwrites them, even when the pick is then
    /// rejected.
    /// </summary>
    internal int SelectedRow { get; set; }
    internal int SelectedLane { get; set; }

    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Runs on every re-enable, so a recycled piece starts with no slots taken and a grid rebuilt
    /// from the current RoadScale, ColumnCount and RowCount.
    /// </summary>
    private void OnEnable() {
        ResetGrids();
        PopulateGrids();
    }
    private void Update() {
        // Order of steps: the next part is activated first, then this object is handed back, then
        // this component is disabled.
        if (IsOutOfView()) {
            ThemeGenScript.ActivateNextPart();
            ThemeGenScript.Recycle(gameObject, Theme);
            // Disabling stops Update from recycling the same piece again on every frame. The next
            // enable runs OnEnable and rebuilds the grid.
            GetComponent<RoadBehaviour>().enabled = false;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Also allocates fresh flag arrays, so calling it while the piece is in use clears every
    /// occupancy mark.
    /// </summary>
    internal void PopulateGrids() {
        IsLanesFull = new bool[4];
        IsRowsFull = new bool[4];
        Grids = new ObstructionSystem.GridProperties[ColumnCount, RowCount];

        // Only gridScale.y is used, as half the row length, to move from a row's far edge back to
        // its centre.
        Vector2 gridScale = new Vector2(RoadScale.x / ColumnCount, RoadScale.y / RowCount);
        for (int r = 0; r < RowCount; r++) {
            for (int c = 0; c < ColumnCount; c++) {
                ObstructionSystem.GridProperties newGrid = new ObstructionSystem.GridProperties();
                Grids[c, r] = newGrid;

                newGrid.ColumnPos = LanePositions[c];
                // RowPos is the centre of row r, measured from the piece origin. With RoadScale.y
                // 40 and RowCount 4 each row is 10 long, so rows 0 to 3 sit at 5, 15, 25 and 35.
                newGrid.RowPos = ((RoadScale.y / RowCount) * (r + 1)) - (gridScale.y / 2);
                newGrid.ColumnNumber = c;
                newGrid.RowNumber = r;
            }
        }
    }
    /// <summary>
    /// Coins only go in row 0. If that row is free and the random lane is free too, both are marked
    /// and CanGenerateCoin is set along with the slot's position. Otherwise CanGenerateCoin is
    /// cleared and SelectedGridPos keeps its previous value.
    /// </summary>
    internal void SelectCoinGrid() {
        SelectedRow = 0;
        if (!IsRowsFull[SelectedRow]) {
            // While the passenger saver is active, its lane (0 or 3, from
            // SelectPassengerSaverGrid) is avoided. Random.Range with ints excludes the max, so
            // (1, 4) gives lanes 1 to 3 and (0, 3) gives lanes 0 to 2.
            if(PassengerSaverControl.IsPassengerSaverActive) {
                if(PassengerSaverControl.SelectedLane == 0) {
                    SelectedLane = SelectLane(1, 4);
                }
                else {
                    SelectedLane = SelectLane(0, 3);
                }
            }
            else {
                SelectedLane = SelectLane();
            }

            if (!IsLanesFull[SelectedLane]) {
                IsLanesFull[SelectedLane] = true;
                IsRowsFull[SelectedRow] = true;
                SelectedGrid = Grids[SelectedLane, SelectedRow];
                ObstructionSystemScript.CanGenerateCoin = true;
                // World z is the row centre offset by the z of ThemeGenerator's current part, not
                // by this piece's own transform.
                ObstructionSystemScript.SelectedGridPos = new Vector3(
                                    SelectedGrid.ColumnPos,
                                    0f,
                                    SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
            }
            else
                ObstructionSystemScript.CanGenerateCoin = false;
        }
        else
            ObstructionSystemScript.CanGenerateCoin = false;
    }
    /// <summary>
    /// Draws a random lane and a random row, and accepts only if neither is taken. A rejected pick
    /// leaves the flags untouched and clears CanGeneratePickup.
    /// </summary>
    internal void SelectPickupGrid() {
        if (PassengerSaverControl.IsPassengerSaverActive) {
            if (PassengerSaverControl.SelectedLane == 0) {
                SelectedLane = SelectLane(1, 4);
            }
            else {
                SelectedLane = SelectLane(0, 3);
            }
        }
        else {
            SelectedLane = SelectLane();
        }

        // The row is drawn after the lane, and both are drawn before either one is checked.
        SelectedRow = SelectRow();
        if (!(IsLanesFull[SelectedLane] || IsRowsFull[SelectedRow])) {
            IsLanesFull[SelectedLane] = true;
            IsRowsFull[SelectedRow] = true;
            SelectedGrid = Grids[SelectedLane, SelectedRow];
            ObstructionSystemScript.CanGeneratePickup = true;
            ObstructionSystemScript.SelectedGridPos = new Vector3(
                                SelectedGrid.ColumnPos,
                                0f,
                                SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
        }
        else
            ObstructionSystemScript.CanGeneratePickup = false;
    }
    /// <summary>
    /// Chooses a slot by the type of ObstacleGenerator.SelectedObstacle. Each listed type sets
    /// CanGenerateObstacle, and a successful pick also marks its lane and row and sets
    /// SelectedGridPos. A type with no case leaves CanGenerateObstacle as it was.
    /// </summary>
    internal void SelectObstacleGrid() {
        ObstacleProperties selectedProp = ObstacleGenScript.SelectedObstacle.GetComponent<ObstacleProperties>();
        switch(selectedProp.ObstacleType) {
            // Traffic checks only the lane, so it can land in a row that is already marked.
            case ObstacleProperties.ObstacleTypes.Traffic:
                SelectedRow = SelectRow();
                if (PassengerSaverControl.IsPassengerSaverActive) {
                    if (PassengerSaverControl.SelectedLane == 0) {
                        SelectedLane = SelectLane(1, 4);
                    }
                    else {
                        SelectedLane = SelectLane(0, 3);
                    }
                }
                else {
                    SelectedLane = SelectLane();
                }

                if (!IsLanesFull[SelectedLane]) {
                    SelectedGrid = Grids[SelectedLane, SelectedRow];
                    IsLanesFull[SelectedLane] = true;
                    IsRowsFull[SelectedRow] = true;
                    ObstructionSystemScript.CanGenerateObstacle = true;
                    ObstructionSystemScript.SelectedGridPos = new Vector3(
                                        SelectedGrid.ColumnPos,
                                        0f,
                                        SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
            // Bridges are skipped during the passenger saver. Otherwise they need the fixed slot
            // at lane 0, row 3.
            case ObstacleProperties.ObstacleTypes.Bridge:
                if(!PassengerSaverControl.IsPassengerSaverActive) {
                    SelectedRow = 3;
                    if (!IsRowsFull[SelectedRow]) {
                        SelectedLane = 0;

                        if (!IsLanesFull[SelectedLane]) {
                            SelectedGrid = Grids[SelectedLane, SelectedRow];
                            IsLanesFull[SelectedLane] = true;
                            IsRowsFull[SelectedRow] = true;
                            ObstructionSystemScript.CanGenerateObstacle = true;
                            ObstructionSystemScript.SelectedGridPos = new Vector3(
                                                SelectedGrid.ColumnPos,
                                                0f,
                                                SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                        }
                        else
                            ObstructionSystemScript.CanGenerateObstacle = false;
                    }
                    else
                        ObstructionSystemScript.CanGenerateObstacle = false;
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
            // Needs both a free lane and a free row, like pickups.
            case ObstacleProperties.ObstacleTypes.BrokenCar:
                if (PassengerSaverControl.IsPassengerSaverActive) {
                    if (PassengerSaverControl.SelectedLane == 0) {
                        SelectedLane = SelectLane(1, 4);
                    }
                    else {
                        SelectedLane = SelectLane(0, 3);
                    }
                }
                else {
                    SelectedLane = SelectLane();
                }

                SelectedRow = SelectRow();
                if (!(IsLanesFull[SelectedLane] || IsRowsFull[SelectedRow])) {
                    SelectedGrid = Grids[SelectedLane, SelectedRow];
                    IsLanesFull[SelectedLane] = true;
                    IsRowsFull[SelectedRow] = true;
                    ObstructionSystemScript.CanGenerateObstacle = true;
                    ObstructionSystemScript.SelectedGridPos = new Vector3(
                                        SelectedGrid.ColumnPos,
                                        0f,
                                        SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
            // A bus station takes over the whole piece. It needs rows 0 to 2 free, then marks
            // every lane and row full and is centred at x 0 on row 0's z.
            case ObstacleProperties.ObstacleTypes.BusStation:
                if (!PassengerSaverControl.IsPassengerSaverActive) {
                    SelectedRow = 0;
                    if (!(IsRowsFull[SelectedRow] || IsRowsFull[1] || IsRowsFull[2])) {
                        SelectedGrid = Grids[SelectedLane, SelectedRow];
                        for(int row = 0; row < IsRowsFull.Length; row ++) {
                            IsRowsFull[row] = true;
                        }
                        for(int col = 0; col < IsLanesFull.Length; col ++) {
                            IsLanesFull[col] = true;
                        }
                        ObstructionSystemScript.CanGenerateObstacle = true;
                        ObstructionSystemScript.SelectedGridPos = new Vector3(
                                            0f,
                                            0f,
                                            SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                    }
                    else
                        ObstructionSystemScript.CanGenerateObstacle = false;
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
            // The row is checked before a lane is drawn, so a taken row rejects the pick without
            // drawing a lane.
            case ObstacleProperties.ObstacleTypes.SlowingDown:
                SelectedRow = SelectRow();
                if (!IsRowsFull[SelectedRow]) {
                    if (PassengerSaverControl.IsPassengerSaverActive) {
                        if (PassengerSaverControl.SelectedLane == 0) {
                            SelectedLane = SelectLane(1, 4);
                        }
                        else {
                            SelectedLane = SelectLane(0, 3);
                        }
                    }
                    else {
                        SelectedLane = SelectLane();
                    }

                    if (!IsLanesFull[SelectedLane]) {
                        SelectedGrid = Grids[SelectedLane, SelectedRow];
                        IsLanesFull[SelectedLane] = true;
                        IsRowsFull[SelectedRow] = true;
                        ObstructionSystemScript.CanGenerateObstacle = true;
                        ObstructionSystemScript.SelectedGridPos = new Vector3(
                                           SelectedGrid.ColumnPos,
                                           0f,
                                           SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                    }
                    else
                        ObstructionSystemScript.CanGenerateObstacle = false;
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
            // Same rule as BrokenCar: the lane and the row must both be free.
            case ObstacleProperties.ObstacleTypes.RoadBlock:
                if (PassengerSaverControl.IsPassengerSaverActive) {
                    if (PassengerSaverControl.SelectedLane == 0) {
                        SelectedLane = SelectLane(1, 4);
                    }
                    else {
                        SelectedLane = SelectLane(0, 3);
                    }
                }
                else {
                    SelectedLane = SelectLane();
                }

                SelectedRow = SelectRow();
                if (!(IsLanesFull[SelectedLane] || IsRowsFull[SelectedRow])) {
                    SelectedGrid = Grids[SelectedLane, SelectedRow];
                    IsLanesFull[SelectedLane] = true;
                    IsRowsFull[SelectedRow] = true;
                    ObstructionSystemScript.CanGenerateObstacle = true;
                    ObstructionSystemScript.SelectedGridPos = new Vector3(
                                        SelectedGrid.ColumnPos,
                                        0f,
                                        SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
            // Same rule as RoadBlock: the lane and the row must both be free.
            case ObstacleProperties.ObstacleTypes.Oil:
                if (PassengerSaverControl.IsPassengerSaverActive) {
                    if (PassengerSaverControl.SelectedLane == 0) {
                        SelectedLane = SelectLane(1, 4);
                    }
                    else {
                        SelectedLane = SelectLane(0, 3);
                    }
                }
                else {
                    SelectedLane = SelectLane();
                }

                SelectedRow = SelectRow();
                if (!(IsLanesFull[SelectedLane] || IsRowsFull[SelectedRow])) {
                    SelectedGrid = Grids[SelectedLane, SelectedRow];
                    IsLanesFull[SelectedLane] = true;
                    IsRowsFull[SelectedRow] = true;
                    ObstructionSystemScript.CanGenerateObstacle = true;
                    ObstructionSystemScript.SelectedGridPos = new Vector3(
                                        SelectedGrid.ColumnPos,
                                        0f,
                                        SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
                }
                else
                    ObstructionSystemScript.CanGenerateObstacle = false;
                break;
        }
    }
    /// <summary>
    /// Reserves a whole random row for an obstacle centred at x 0. Only the row is marked, so the
    /// lanes stay open for picks on other rows. Lane 0 is used only to read the row centre.
    /// </summary>
    internal void SelectMiddleOfRoad() {
        SelectedLane = 0;
        SelectedRow = SelectRow();
        if (!IsRowsFull[SelectedRow]) {
            SelectedGrid = Grids[SelectedLane, SelectedRow];
            IsRowsFull[SelectedRow] = true;
            ObstructionSystemScript.CanGenerateObstacle = true;
            ObstructionSystemScript.SelectedGridPos = new Vector3(
                                0f,
                                0f,
                                SelectedGrid.RowPos + ThemeGenScript.CurrentPart.transform.position.z);
        }
        else
            ObstructionSystemScript.CanGenerateObstacle = false;
    }
    /// <summary>
    /// Picks lane 0 or 3 with equal chance and marks that lane and row 0. It stores the lane in
    /// PassengerSaverControl so the restricted lane picks avoid it. It sets no CanGenerate flag.
    /// </summary>
    internal void SelectPassengerSaverGrid() {
        int rand = Random.Range(0, 2);
        if (rand == 0)
            SelectedLane = 0;
        else
            SelectedLane = 3;
        SelectedRow = 0;
        SelectedGrid = Grids[SelectedLane, SelectedRow];
        IsLanesFull[SelectedLane] = true;
        IsRowsFull[SelectedRow] = true;
        PassengerSaverControl.SelectedLane = SelectedLane;
        // Placed behind the current part instead of on a row. With a part z of 200 and RoadScale.y
        // 40, the z is 200 - 45 = 155.
        ObstructionSystemScript.SelectedGridPos = new Vector3(
                                                SelectedGrid.ColumnPos, 0f,
                                                (ThemeGenScript.CurrentPart.transform.position.z - (RoadScale.y + 5)));
    }
    /// <summary>
    /// Marks every lane and row full so nothing else spawns on the piece. It then places the
    /// selected obstacle at x 0, pulled back by half the obstacle's length from row 3's centre.
    /// </summary>
    internal void SelectLastGrids() {
        for (int row = 0; row < IsRowsFull.Length; row++) {
            IsRowsFull[row] = true;
        }
        for (int col = 0; col < IsLanesFull.Length; col++) {
            IsLanesFull[col] = true;
        }

        SelectedLane = 0;
        SelectedRow = 3;

        SelectedGrid = Grids[SelectedLane, SelectedRow];
        ObstructionSystemScript.CanGenerateObstacle = true;
        // Example: a row 3 centre of 35, a part z of 200 and an obstacle length of 20 give 35 +
        // (200 - 10) = 225.
        ObstructionSystemScript.SelectedGridPos = new Vector3(
                            0f,
                            0f,
                            SelectedGrid.RowPos + 
                            (ThemeGenScript.CurrentPart.transform.position.z - (ObstacleGenScript.SelectedObstacle.GetComponent<ObstacleProperties>().Length / 2)));
    }

    /// <summary>
    /// Fixed to indices 0 to 3, matching the four-entry flag arrays.
    /// </summary>
    private bool IsAllRowsFull() {
        return IsRowsFull[0] && IsRowsFull[1] && IsRowsFull[2] && IsRowsFull[3];
    }
    private bool IsAllLanesFull() {
        return IsLanesFull[0] && IsLanesFull[1] && IsLanesFull[2] && IsLanesFull[3];
    }
    /// <summary>
    /// Returns 0 to RowCount - 1, because the int overload of Random.Range excludes the max.
    /// </summary>
    private int SelectRow() {
        return Random.Range(0, RowCount);
    }
    private int SelectLane(int minLane, int maxLane) {
        return Random.Range(minLane, maxLane);
    }
    /// <summary>
    /// Any lane from 0 to ColumnCount - 1, with no passenger-saver restriction.
    /// </summary>
    private int SelectLane() {
        return Random.Range(0, ColumnCount);
    }
    /// <summary>
    /// Leaves every lane and row free, ready for the next round of picks.
    /// </summary>
    private void ResetGrids() {
        IsLanesFull = new bool[4];
        IsRowsFull = new bool[4];
        for (int i = 0; i < IsLanesFull.Length; i++) {
            IsLanesFull[i] = false;
        }
        for (int i = 0; i < IsRowsFull.Length; i++) {
            IsRowsFull[i] = false;
        }
    }
    /// <summary>
    /// The piece counts as passed once the camera is more than RoadScale.y + 10 beyond its origin.
    /// With RoadScale.y 40 and the piece at z 100, the camera z must exceed 150.
    /// </summary>
    private bool IsOutOfView() {
        return (Camera.main.transform.position.z > transform.position.z + (RoadScale.y + 10));
    }
    #endregion
}
