/*
 * Runs the main menu and sends each button click to another menu screen through Menu2.Pass. On
 * awake the menu stores itself in the static current field, calls Close and initializes the game.
 * Click handlers are attached on start. Each time the menu is shown, it sets up the shared header
 * and enables or disables the continue button, depending on whether Tournament2 has a current
 * tournament.
 */
using Bitverse.Unity.Gui;

public class MenuMain : BaseGUIMenu
{
	public static MenuMain current;
	
	public BitControl btn_new;
	public BitControl btn_continue;
	public BitControl btn_quick;
	public BitControl btn_settings;
	
	public BitControl btn_multiPlayer;
	
	public MenuMain(){}
	
	protected override void OnAwake()
	{
		// Other menus come back here through this static reference, so it is set on awake.
		current = this;
		Close();
		
		Game.Initialize();
	}
	
	protected override void OnStart()
	{
		btn_new.MouseClick += new_MouseClick;
		btn_continue.MouseClick += continue_MouseClick;
		btn_quick.MouseClick += quick_MouseClick;
		btn_settings.MouseClick += settings_MouseClick;
		
		btn_multiPlayer.MouseClick += multiPlayer_MouseClick;
	}
	
	protected override void OnShow()
	{
		Menu2.current.SetLogo(EURegion.none);
		Menu2.current.SetHeader("MAIN MENU", string.Empty);
		
		// Load is only tried when no tournament is current, so an existing one is kept.
		if(Tournament2.current == null)
		{
			Tournament2.Load();
		}
		
		// If there is still no tournament after the load attempt, the text and image of the
		// continue button are disabled.
		if(Tournament2.current == null)
		{
			btn_continue.FindControl("text").Enabled = false;
			btn_continue.FindControl("image").Enabled = false;
		}
		else
		{
			btn_continue.FindControl("text").Enabled = true;
			btn_continue.FindControl("image").Enabled = true;
		}
	}
	
	private void new_MouseClick(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuSelectTournament.current);
	}
	
	private void continue_MouseClick(object sender, MouseEventArgs e)
	{
		// The click handler stays attached either way, so it checks again and does nothing when no
		// tournament exists.
		if(Tournament2.current != null)
		{
			Menu2.Pass(this, MenuTournament.current);
		}
	}
	
	private void quick_MouseClick(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuQuickMatch.current);
	}
	
	private void settings_MouseClick(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, Menu_Ayarlar.current);
	}
	
	private void multiPlayer_MouseClick(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuMultiPlayer.current);
	}
}
