/*
 * Tournament picker: each of three buttons stores a region (europa, america or asia) in the public
 * region field, then moves to MenuNewTournament, which reads that field. Back returns to MenuMain.
 */
using Bitverse.Unity.Gui;
using UnityEngine;

public class MenuSelectTournament : BaseGUIMenu
{
	public static MenuSelectTournament current;
	
	public BitControl btn_t1;
	public BitControl btn_t2;
	public BitControl btn_t3;
	public BitControl btn_back;
	
	/// <summary>
	/// MenuNewTournament reads this for its logo, for loading teams and for its grid count.
	/// </summary>
	public EURegion region;
	
	public MenuSelectTournament(){}
	
	protected override void OnAwake()
	{
		current = this;
		
		btn_back.MouseClick += Back_Click;
		btn_t1.MouseClick += t1_Click;
		btn_t2.MouseClick += t2_Click;
		btn_t3.MouseClick += t3_Click;
	}

	protected override void OnShow()
	{
		Menu2.current.SetLogo(EURegion.none);
		Menu2.current.SetHeader("TOURNAMENTS", string.Empty);
		Menu2.current.SetInfo("SELECT TOURNAMENT");
	}
	
	private void Back_Click(object sender, MouseEventArgs e)
	{
		Menu2.Pass(this, MenuMain.current);
	}
	
	private void t1_Click(object sender, MouseEventArgs e)
	{
		// The region is set before Pass, so the next screen sees the new choice.
		region = EURegion.europa;
		Menu2.Pass(this, MenuNewTournament.current);
	}
	
	private void t2_Click(object sender, MouseEventArgs e)
	{
		region = EURegion.america;
		Menu2.Pass(this, MenuNewTournament.current);
	}
	
	private void t3_Click(object sender, MouseEventArgs e)
	{
		region = EURegion.asia;
		Menu2.Pass(this, MenuNewTournament.current);
	}
}
