/*
 * Loads a team from JSON, including its two colours and logo, and builds four Uniform colour
 * schemes from those colours. Uniform turns a model texture, whose areas are painted in six pure
 * key colours, into a recoloured copy by replacing each key colour with the matching slot colour.
 * The calling order is SetModel, then changes to the slot colours, then ApplyColors.
 */
using UnityEngine;
using SimpleJSON;

public class Team  
{
	public const int home = 1;
	public const int away = 2;
	public int id;
	public int lig_id;
	/// <summary>
	/// Not assigned by Load.
	/// </summary>
	public int kredi;
	public int yildiz;
	public string ad;
	public string kisa_ad;

	public Texture logo;
	public Texture hair;
	
	public Color color1;
	public Color color2;

	public Texture formaTexture;
	public Texture gkFormaTexture;

	public Uniform forma1;
	public Uniform forma2;
	public Uniform forma3;
	public Uniform gkForma;
	

	public void Load(JSONNode data)
	{
		id = data["id"].AsInt;
		lig_id = data["lig_id"].AsInt;
		yildiz = data["yildiz"].AsInt;
		ad = data["ad"];
		kisa_ad = data["kisa_ad"];

		color1 = Trans.MakeColor(data["renk1"].AsInt);
		color2 = Trans.MakeColor(data["renk2"].AsInt);

		// Loaded from Resources at "Logo/teams/t" plus the id, and null if no such texture exists.
		logo = Resources.Load("Logo/teams/t" + data["id"]) as Texture;

		forma1 = new Uniform(color1, color2);
		forma2 = new Uniform(color2, color1);
		// The third scheme starts all color1 and then gets color2 on tSort2, sort1 and corap2. The
		// goalkeeper scheme is all color2 except corap2.
		forma3 = new Uniform(color1, color1);
		gkForma = new Uniform(color2, color2);
		gkForma.corap2 = color1;
		forma3.tSort2 = color2;
		forma3.sort1 = color2;
		forma3.corap2 = color2;
	}

	/// <summary>
	/// Each get builds a new two-element array, so changing it does not touch the team. AwayColors
	/// gives the same pair in reverse order.
	/// </summary>
	public Color[] HomeColors 
	{
		get
		{
			Color[] cols = new Color[2];
			cols[0] = color1;
			cols[1] = color2;
			return cols;
		}
	}

	public Color[] AwayColors 
	{
		get
		{
			Color[] cols = new Color[2];
			cols[0] = color2;
			cols[1] = color1;
			return cols;
		}
	}
}


public class Uniform
{
	private Texture2D _texture;
	private Texture2D _modelTexture;
	
	public Color tSort1;
	public Color tSort2;
	public Color sort1;
	public Color sort2;
	public Color corap1;
	public Color corap2;
	
	private Color _black = new Color(0.000F, 0.000F, 0.000F);
	private Color _white = new Color(1.000F, 1.000F, 1.000F);
	private Color _yellow = new Color(1.000F, 1.000F, 0.000F);
	private Color _red = new Color(1.000F, 0.000F, 0.000F);
	private Color _blue = new Color(0.000F, 0.000F, 1.000F);
	private Color _green = new Color(0.000F, 1.000F, 0.000F);
	
	public Uniform(Color color1, Color color2)
	{
		SetColors(color1, color2);
	}

	public Texture2D texture { get { return _texture; } }
	public Texture2D modelTexture { get { return _modelTexture; } }

	public void SetColors(Color color1, Color color2)
	{
		tSort1 = color1;
		tSort2 = color2;
		sort1 = color1;
		sort2 = color2;
		corap1 = color1;
		corap2 = color2;
	}

	/// <summary>
	/// The copy is made only on the first call. Later calls swap the model that is read but keep
	/// writing into that first copy.
	/// </summary>
	public void SetModel(Texture2D modelTexture) 
	{ 
		_modelTexture = modelTexture;
		if (_texture == null) {
			_texture = Texture2D.Instantiate(_modelTexture) as Texture2D;
		}
	}

	/// <summary>
	/// Does nothing until SetModel has run. GetPixels needs the model texture to be readable.
	/// </summary>
	public void ApplyColors()
	{
		if (_texture == null || _modelTexture == null)
			return;
		
		// Each mip level is recoloured on its own, so smaller levels keep the mapping without
		// being rebuilt.
		for (int mipLevel = 0; mipLevel < _modelTexture.mipmapCount; ++mipLevel)
		{
			Color[] pixels = _modelTexture.GetPixels(mipLevel);
			for (var i = 0; i < pixels.Length; i++)
			{
				if (IsEqual(pixels[i], _black))
				{
					pixels[i] = tSort1;
				}
				else if (IsEqual(pixels[i], _white))
				{
					pixels[i] = tSort2;
				}
				else if (IsEqual(pixels[i], _yellow))
				{
					pixels[i] = sort1;
				}
				else if (IsEqual(pixels[i], _red))
				{
					pixels[i] = sort2;
				}
				else if (IsEqual(pixels[i], _blue))
				{
					pixels[i] = corap1;
				}
				else if (IsEqual(pixels[i], _green))
				{
					pixels[i] = corap2;
				}
			}
			
			_texture.SetPixels(pixels, mipLevel);
		}
		// false keeps the per-level pixels written above instead of regenerating mipmaps from
		// level 0.
		_texture.Apply(false);
	}
	
	/// <summary>
	/// An exact float match on red, green and blue that ignores alpha, so only pure key colours are
	/// replaced and blended edge pixels stay as they are.
	/// </summary>
	private bool IsEqual(Color c1, Color c2)
	{
		return (c1.r == c2.r && c1.g == c2.g && c1.b == c2.b);
	}
}
