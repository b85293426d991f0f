/*
 * Holds one nation's settings as read from XML and answers lookups about them. GetManyByXml builds
 * each entry through GetByXml, and Get finds an entry by id with a linear scan of
 * Main.gameConfig.nations. The two prefix helpers take nation and age from the given entity, or
 * from Main.GetInstance().pm when no entity is passed, and then choose a prefix string. The text
 * getters resolve the stored integer IDs through LocMgr.
 */
using System.Collections.Generic;

public class NationConfig
{
	public TagEnum id;

	private int displayNameID; // The ID of the display name
	private int unitBonusDescID;
	private int shortDescID;
	private int descriptionID; // The ID of the description.

	public string artprefix;
	public string buildingartprefix;
	public TagEnum uniqueUnit;

	public List<DeltaConfig> nonPersistentPlayerDeltas;

	public DeltaConfig bonusTroops;
	
	public Dictionary<string, List<DisplayAssetConfig>> assetConfigs = new Dictionary<string, List<DisplayAssetConfig>>();

	/// <summary>
	/// Returns the first entry whose id matches, or null when no loaded nation has that id.
	/// </summary>
	static public NationConfig Get( TagEnum nationId )
	{
		foreach ( NationConfig a in Main.gameConfig.nations )
		{
			if ( a.id == nationId )
			{
				return a;
			}
		}
		return null;
	}
	
	static public string GetArtSetPrefix( EntityController entity = null )
	{
		TagEnum natId = TagEnum.NULL;
		int age = -1;
		
		if ( entity == null )
		{
			natId = Main.GetInstance().pm.GetNation();
			age = Main.GetInstance().pm.GetAge();
		}
		else
		{
			natId = entity.GetNation();
			age = entity.GetAge();
		}

		// At age 4 or above, a DEFAULT or NULL nation gets "m" without any lookup. For example,
		// age 4 with NULL returns "m", while age 3 with NULL falls through to Get(NULL).
		if ( age >= 4 && ( natId == TagEnum.DEFAULT || natId == TagEnum.NULL ) )
		{
			return "m";
		}
		else
		if ( entity != null && entity.HasTag( TagEnum.citizen ) && natId == TagEnum.KOREA ) //HAX!!
		{
			// Only reached when an entity is passed, so with no entity a Korean player still gets
			// artprefix.
			return Get(natId).buildingartprefix;
		}
		else
		{
			return Get(natId).artprefix;
		}
	}
	
	/// <summary>
	/// Uses the same age and nation rule as GetArtSetPrefix but has no citizen case, so every other
	/// nation gets buildingartprefix.
	/// </summary>
	static public string GetBuildingArtSetPrefix( EntityController entity = null )
	{
		TagEnum natId = TagEnum.NULL;
		int age = -1;
		
		if ( entity == null )
		{
			natId = Main.GetInstance().pm.GetNation();
			age = Main.GetInstance().pm.GetAge();
		}
		else
		{
			natId = entity.GetNation();
			age = entity.GetAge();
		}

		
		if ( age >= 4 && ( natId == TagEnum.DEFAULT || natId == TagEnum.NULL ) )
		{
			return "m";
		}
		else
		{
			return Get(natId).buildingartprefix;
		}
	}
	
	/// <summary>
	/// Groups each "asset" child under its collection's "name" attribute. When a collection name
	/// repeats, its assets are appended to the existing list. An invalid iterator gives an empty
	/// dictionary.
	/// </summary>
	public static Dictionary<string, List<DisplayAssetConfig>> GetManyMapInfoByXml( BXmlNodeIterator list )
	{
		Dictionary<string, List<DisplayAssetConfig>> output = new Dictionary<string, List<DisplayAssetConfig>>();
		
		if (list.IsValid)
		{
			foreach (BXmlNode c in list)
			{
				BXmlAttribute aname = c.FindAttribute("name");
				string collectionName = aname.Value;
				if( output.ContainsKey( collectionName ) == false )
				{
					output[ collectionName ] = new List<DisplayAssetConfig>();
				}
				foreach ( BXmlNode asset in c.FindChildren( "asset" ) )
				{
					// Every asset read here is marked as having an image, and its name defaults to
					// empty.
					DisplayAssetConfig config = new DisplayAssetConfig()
					{
						hasImage = true,
						assetName = Util.XmlString( asset, "name", string.Empty ),
					};
					
					output[ collectionName ].Add( config );
				}
			}
		}
		
		return output;
	}

	/// <summary>
	/// Localization IDs default to 0 and prefixes to empty. bonusTroops starts as a fresh
	/// DeltaConfig and is filled after construction from the "bonusTroops" child.
	/// </summary>
	public static NationConfig GetByXml( BXmlNode node )
	{
		NationConfig a = new NationConfig() { 
			id = Util.XmlTagEnumNoEdit( node, "id" ),
			displayNameID = Util.XmlInt( node, "displayNameID", 0 ),
			descriptionID = Util.XmlInt( node, "descriptionID", 0 ),
			shortDescID = Util.XmlInt( node, "shortDescID", 0 ),
			unitBonusDescID = Util.XmlInt( node, "unitBonusDescID", 0 ),
			artprefix = Util.XmlString( node, "artprefix", string.Empty ),
			buildingartprefix = Util.XmlString( node, "buildingartprefix", string.Empty ),
			nonPersistentPlayerDeltas = DeltaConfig.GetManyByXml( node.FindChild( "nonPersistentPlayerDeltas" ).FindChildren( "delta" ) ),
			bonusTroops = new DeltaConfig(),
		};

		// Replaces the empty dictionary from the field initializer.
		a.assetConfigs = GetManyMapInfoByXml( node.FindChild( "displayCollectionInfo" ).FindChildren( "collection" ) );

		//bonus troops
		a.bonusTroops.amount = FuzzedInt.Create( ref DeltaConfig.deltaCoefficients, Util.XmlInt( node.FindChild("bonusTroops"), "amount", 0 ) );
		a.bonusTroops.tag = Util.XmlTagEnumNoEdit( node.FindChild( "bonusTroops" ), "type" );

		//unique unit
		a.uniqueUnit = Util.XmlTagEnum( node, "uniqueUnit", TagEnum.NULL );
		
		return a;
	}

	public string GetDescription()
	{
		return LocMgr.instance.Get(descriptionID);
	}

	public string GetDisplayName()
	{
		return LocMgr.instance.Get(displayNameID);
	}

	public static List<NationConfig> GetManyByXml( BXmlNodeIterator nodes )
	{
		List<NationConfig> a = new List<NationConfig>();

		foreach ( BXmlNode i in nodes )
		{
			NationConfig s = GetByXml( i );
			a.Add( s );
		}

		return a;
	}
	
	/// <summary>
	/// Returns the amount of the first non-persistent delta whose tag matches. An unknown nation,
	/// or no matching tag, gives 0.
	/// </summary>
	static public int GetNationPowerBonusAmount( TagEnum nation, TagEnum bonusTag )
	{
		NationConfig nat = Get( nation );
		if ( nat != null )
		{
			foreach( DeltaConfig d in nat.nonPersistentPlayerDeltas )
			{
				if ( d.tag == bonusTag )
				{
					return d.GetAmount();
				}
			}
		}
		
		return 0;
	}

	public string GetShortDesc()
	{
		return LocMgr.instance.Get(shortDescID);
	}

	public string GetUnitBonusDesc()
	{
		return LocMgr.instance.Get(unitBonusDescID);
	}
}
