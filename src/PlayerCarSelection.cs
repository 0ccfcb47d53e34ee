/*
 * Drives the car-selection menu by moving a focused car through PlayerCars in PriorityNumber
 * order, buying or selecting it, and showing its state on the glow, purchase buttons, level label
 * and stat sliders. On a first play, Awake selects the car with priority 1, locks the others and
 * saves every car's properties. On later runs it restores each car's state from PlayerPrefs and
 * focuses the saved "SelectedCar". The chosen car's name is written to "SelectedCar", and its
 * priority is copied into GameStateManager.selectedMetrobusNum whenever a car becomes selected.
 * SelectOnFocusCar keeps at most one car in the Selected state.
 */
using UnityEngine;

sealed class PlayerCarSelection : MonoBehaviour {
	private static PlayerCarSelection instance;
	
	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new GameObject carrying a
	/// fresh component.
	/// </summary>
	internal static PlayerCarSelection Instance {
		get	{
			if(instance != null) {
				return instance;
			}
			else {
				instance = FindObjectOfType(typeof(PlayerCarSelection)) as PlayerCarSelection;
				if(instance != null) {
					return instance;
				}
				else {
					var holder = new GameObject("PlayerCarSelection");
					instance = holder.AddComponent<PlayerCarSelection>();
					return instance;
				}	
			}
		}
	}
	
	[SerializeField] private PlayerCarData[] playerCars;
	[SerializeField] private GameObject selectedGlow;
	[SerializeField] private GameObject purchaseButton;
	[SerializeField] private GameObject purchaseAkarusButton;
	[SerializeField] private UILabel costLabel;
	[SerializeField] private UILabel levelNumLabel;
	[SerializeField] private UISlider menuNitroSlider;
	[SerializeField] private UISlider menuMaxSpeedSlider;
	[SerializeField] private UISlider menuHandlingSlider;
	/// <summary>
	/// These maxima scale car stats into slider fractions in RefreshMenuUpgradeProperties, so each
	/// must be nonzero.
	/// </summary>
	[SerializeField] private float maxSpeedInGame;
	[SerializeField] private float maxNitroInGame;
	[SerializeField] private float maxHandlingInGame;
	
	internal PlayerCarData[] PlayerCars
	{
		get
		{
			return this.playerCars;
		}
		set
		{
			this.playerCars = value;
		}
	}
	
	internal GameObject SelectedGlow
	{
		get
		{
			return this.selectedGlow;
		}
		set
		{
			this.selectedGlow = value;
		}
	}
	
	internal GameObject PurchaseButton {        
		get {
			return this.purchaseButton;
		}
		set {                
			this.purchaseButton = value;
		}
	}

	
	internal GameObject PurchaseAkarusButton
	{
		get
		{
			return this.purchaseAkarusButton;
		}
		set
		{
			this.purchaseAkarusButton = value;
		}
	}
	
	internal UILabel CostLabel
	{
		get
		{
			return this.costLabel;
		}
		set
		{
			this.costLabel = value;
		}
	}
	
	internal UILabel LevelNumLabel
	{
		get
		{
			return this.levelNumLabel;
		}
		set
		{
			this.levelNumLabel = value;
		}
	}
	
	internal UISlider MenuNitroSlider
	{
		get
		{
			return this.menuNitroSlider;
		}
		set
		{
			this.menuNitroSlider = value;
		}
	}
	
	internal UISlider MenuMaxSpeedSlider
	{
		get
		{
			return this.menuMaxSpeedSlider;
		}
		set
		{
			this.menuMaxSpeedSlider = value;
		}
	}
	
	internal UISlider MenuHandlingSlider
	{
		get
		{
			return this.menuHandlingSlider;
		}
		set
		{
			this.menuHandlingSlider = value;
		}
	}
	
	internal float MaxSpeedInGame
	{
		get
		{
			return this.maxSpeedInGame;
		}
		set
		{
			this.maxSpeedInGame = value;
		}
	}
	
	internal float MaxNitroInGame
	{
		get
		{
			return this.maxNitroInGame;
		}
		set
		{
			this.maxNitroInGame = value;
		}
	}
	
	internal float MaxHandlingInGame
	{
		get
		{
			return this.maxHandlingInGame;
		}
		set
		{
			this.maxHandlingInGame = value;
		}
	}
	
	/// <summary>
	/// The car currently shown in the menu; user input and refresh methods all act on it.
	/// </summary>
	internal PlayerCarData OnFocusCar { get; set; }
	
	#region MonoBehaviour Methods
	void Awake() {
		Initialize();
	}
	#endregion
	
	#region Initialization Methods
	private void Initialize() {		
		// Time.timeScale carries over between scene loads, so it is reset to normal speed here.
		Time.timeScale = 1.0f;		
		if(GameStateManager.Instance.IsFirstPlay) {			
			SetCarsToFirstPlay();
		} else {
			InitializeCars();
		}			
	}
	
	private void SetCarsToFirstPlay() {		
		// If no car has priority 1, GetCarWithPriorityNumber falls back to the first array
		// element.
		OnFocusCar = GetCarWithPriorityNumber(1);	
		OnFocusCar.gameObject.SetActive(true);
		OnFocusCar.CurrentState = PlayerCarData.States.Selected;		
		SelectedGlow.GetComponent<Renderer>().enabled = true;		
		NGUITools.SetActive(PurchaseButton, false);		
		PlayerPrefs.SetString("SelectedCar", OnFocusCar.CarName);
		
		foreach(PlayerCarData pc in PlayerCars) {			
			// Every car's properties are saved, including the focused car, before the other cars
			// are hidden and locked.
			pc.SavePropertiesToPlayerPrefs();
			if(pc != OnFocusCar) {
				pc.gameObject.SetActive(false);							
				pc.CurrentState = PlayerCarData.States.Lock;				
			}
		}
		
		GameStateManager.selectedMetrobusNum = OnFocusCar.PriorityNumber;
		
		// A car with no saved level shows 0.
		LevelNumLabel.text = PlayerPrefs.GetInt(OnFocusCar.CarName + "LevelNum", 0).ToString();
		RefreshMenuUpgradeProperties();
		SelectOnFocusCar();
	}
	
	/// <summary>
	/// Every car is hidden first, so only the restored focus car ends up visible.
	/// </summary>
	private void InitializeCars() {		
		foreach(PlayerCarData pc in PlayerCars) {			
			pc.CurrentState = (PlayerCarData.States)PlayerPrefs.GetInt(pc.CarName + "CurrentState", (int)PlayerCarData.States.Lock);			
			pc.gameObject.SetActive(false);
		}
		
			
		OnFocusCar = GetLastSelectedCar();
		OnFocusCar.gameObject.SetActive(true);
		GameStateManager.selectedMetrobusNum = OnFocusCar.PriorityNumber;		
		SelectedGlow.GetComponent<Renderer>().enabled = true;
		NGUITools.SetActive(PurchaseButton, false);
		
		LevelNumLabel.text = PlayerPrefs.GetInt(OnFocusCar.CarName + "LevelNum", 0).ToString();
		RefreshMenuUpgradeProperties();
		SelectOnFocusCar();
	}
	#endregion
	#region Base Methods	
	/// <summary>
	/// Returns the first match in array order, so a duplicated priority resolves to the earlier
	/// entry. With no match it logs a warning and returns element 0, which throws on an empty
	/// array.
	/// </summary>
	private PlayerCarData GetCarWithPriorityNumber(int priorityNum) {
		
		foreach(PlayerCarData pc in PlayerCars) {
			if(pc.PriorityNumber == priorityNum) {
				return pc;
			}
		}
		
		Debug.LogWarning("In Player Cars Array has no car with this number. Selected first car");
		return PlayerCars[0];
	}
	
	/// <summary>
	/// It also sets OnFocusCar and selectedMetrobusNum itself. With no name match it returns
	/// whatever OnFocusCar already holds.
	/// </summary>
	private PlayerCarData GetLastSelectedCar() {
		foreach(PlayerCarData pc in PlayerCars) {
			if(pc.CarName == PlayerPrefs.GetString("SelectedCar", "Metrobus1")) {
				OnFocusCar = pc;
				GameStateManager.selectedMetrobusNum = OnFocusCar.PriorityNumber;
				return OnFocusCar;
			}
		}
		
		Debug.LogWarning("Player Cars array has no car with selected state");
		return OnFocusCar;
	}
	#endregion
	
	#region User Input
	internal void GetNextCar() {
		// Input is ignored while the current car's bring-in animation is playing, so a press
		// cannot start a new switch mid-transition.
		if(OnFocusCar.GetComponent<Animation>().IsPlaying("anim" + OnFocusCar.CarName + "MenuBringIn")) return;
		SoundControls.Instance.PlayCarChangeSound();
		// The outgoing car only plays its dismiss animation and is not deactivated here.
		OnFocusCar.GetComponent<Animation>().Play("anim" + OnFocusCar.CarName + "MenuDismiss");
		
		// This assumes priorities run from 1 to Length. With 4 cars, priority 4 wraps to 1 and any
		// other priority moves to priority+1. If no car has priority+1, focus stays on the current
		// car.
		if(OnFocusCar.PriorityNumber == PlayerCars.Length) {
			OnFocusCar = GetCarWithPriorityNumber(1);
			
			OnFocusCar.gameObject.SetActive(true);
			OnFocusCar.GetComponent<Animation>().Play("anim" + OnFocusCar.CarName + "MenuBringIn");
		} else {
			foreach(PlayerCarData pc in PlayerCars) {
				if(OnFocusCar.PriorityNumber + 1 == pc.PriorityNumber) {
					OnFocusCar = pc;
					
					OnFocusCar.gameObject.SetActive(true);
					OnFocusCar.GetComponent<Animation>().Play("anim" + OnFocusCar.CarName + "MenuBringIn");					
					break;
				}
			}
		}
		
		// Moving onto an owned car selects it at once, while a locked car is only displayed.
		if(OnFocusCar.CurrentState != PlayerCarData.States.Lock) {
			SelectOnFocusCar();
		}
		
		RefreshStateProperties();
	}
	
	internal void GetPreviousCar() {
		if(OnFocusCar.GetComponent<Animation>().IsPlaying("anim" + OnFocusCar.CarName + "MenuBringIn")) return;
		SoundControls.Instance.PlayCarChangeSound();
		OnFocusCar.GetComponent<Animation>().Play("anim" + OnFocusCar.CarName + "MenuDismiss");
		
		// Mirrors GetNextCar: priority 1 wraps to the last priority, equal to PlayerCars.Length.
		if(OnFocusCar.PriorityNumber == 1) {
			OnFocusCar = GetCarWithPriorityNumber(PlayerCars.Length);
			
			OnFocusCar.gameObject.SetActive(true);
			OnFocusCar.GetComponent<Animation>().Play("anim" + OnFocusCar.CarName + "MenuBringIn");
		} else {	
			foreach(PlayerCarData pc in PlayerCars) {
				if(OnFocusCar.PriorityNumber - 1 == pc.PriorityNumber) {
					OnFocusCar = pc;
					
					OnFocusCar.gameObject.SetActive(true);
					OnFocusCar.GetComponent<Animation>().Play("anim" + OnFocusCar.CarName + "MenuBringIn");										
					break;
				}
			}
		}		
		
		if(OnFocusCar.CurrentState != PlayerCarData.States.Lock) {
			SelectOnFocusCar();
		}
		
		RefreshStateProperties();
	}
	
	internal void PurchaseOnFocusCar() {
		
		// The coin check and the spend both use Cost truncated to an int.
		if(CoinSystem.Instance.IsEnoughCoin((int)OnFocusCar.Cost)) {
			
			CoinSystem.Instance.SpendCoin((int)OnFocusCar.Cost);
			CoinSystem.Instance.RefreshMenuTotalCoinLabels();
				
			OnFocusCar.CurrentState = PlayerCarData.States.Purhased;			
			
			NGUITools.SetActive(PurchaseButton, false);
			
			SelectOnFocusCar();
			
			GameStateManager.selectedMetrobusNum = OnFocusCar.PriorityNumber;
			
			// Reports the purchase as a custom event tagged "P", carrying the market name, the
			// cost and the coin total after spending.
			MelvoLiaSystem.MelvoLia.SendCustomEvent(new string[] {"P", OnFocusCar.MarketName, OnFocusCar.Cost.ToString(),CoinSystem.Instance.TotalCoinCount.ToString()});
		}
	}
	
	/// <summary>
	/// Marks the focused car purchased and selects it without checking or spending coins, then
	/// hides the separate purchase button.
	/// </summary>
	internal void PurchaseAkarus()
	{
			
		OnFocusCar.CurrentState = PlayerCarData.States.Purhased;			
		
		NGUITools.SetActive(PurchaseAkarusButton, false);
		
		SelectOnFocusCar();
		
		GameStateManager.selectedMetrobusNum = OnFocusCar.PriorityNumber;
		
	}
	
	internal void SelectOnFocusCar() {
		PlayerPrefs.SetString("SelectedCar", OnFocusCar.CarName);
		// The name is saved even for a locked car, but state changes happen only when the car is
		// not locked.
		if(OnFocusCar.CurrentState != PlayerCarData.States.Lock) {
			foreach(PlayerCarData pc in PlayerCars) {
				// Any previously selected car is demoted to Purhased so that only the focused car
				// stays Selected.
				if(pc.CurrentState == PlayerCarData.States.Selected) {
					pc.CurrentState = PlayerCarData.States.Purhased;
				}
			}
			
			OnFocusCar.CurrentState = PlayerCarData.States.Selected;
			GameStateManager.selectedMetrobusNum = OnFocusCar.PriorityNumber;
		}
	}
	#endregion
	#region States Properties
	private void RefreshStateProperties() {
		// The glow is shown only for the Selected car, and its animation replays on every refresh.
		SelectedGlow.GetComponent<Renderer>().enabled = OnFocusCar.CurrentState == PlayerCarData.States.Selected ? true : false;
		SelectedGlow.GetComponent<Animation>().Play();
		RefreshMenuUpgradeProperties();
		LevelNumLabel.text = PlayerPrefs.GetInt(OnFocusCar.CarName + "LevelNum", 0).ToString();
		PlayerUpgradeControls.Instance.SetCosts();
		PlayerUpgradeControls.Instance.SetUpgradeProperties();
		
		// A car whose MarketName contains "Akarus" uses the separate purchase button and leaves
		// the cost label unchanged. Other cars show the coin purchase button while locked, with
		// Cost formatted by "#,#", so 12500 shows as 12,500 under an English culture.
		if(OnFocusCar.MarketName.Contains("Akarus"))
		{
			NGUITools.SetActive(PurchaseButton, false);		
			NGUITools.SetActive(PurchaseAkarusButton, OnFocusCar.CurrentState == PlayerCarData.States.Lock ? true : false);
		}
		else
		{	NGUITools.SetActive(PurchaseAkarusButton, false);		
			NGUITools.SetActive(PurchaseButton, OnFocusCar.CurrentState == PlayerCarData.States.Lock ? true : false);
			CostLabel.text = OnFocusCar.Cost.ToString("#,#");
		}
		
	}
	
	internal void RefreshMenuUpgradeProperties() {
		// Each stat divided by its in-game maximum gives the slider fraction. For example,
		// NitroSpeed 150 with MaxNitroInGame 200 gives 0.75.
		MenuNitroSlider.value = (1.0f/MaxNitroInGame) * OnFocusCar.NitroSpeed;
		MenuMaxSpeedSlider.value = (1.0f/MaxSpeedInGame) * OnFocusCar.MaxSpeed;		
		MenuHandlingSlider.value = (1.0f/ MaxHandlingInGame) * OnFocusCar.Handling;
	}
	#endregion
}
