/*
 * Reads one platform and link pair per XML node, in node order, and finds the loaded entry for a
 * platform name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameReviewRatingConfig{
        
  public string platform;
  public string link;
     
  public static GameReviewRatingConfig GetByXml( BXmlNode node){
    return new GameReviewRatingConfig {
        platform = Util.XmlString( node, "platform" ),
        link = Util.XmlString( node, "link" )
    };
  }
    
  public static List<GameReviewRatingConfig> GetManyByXml( BXmlNodeIterator nodelist ){
    var configs = new List<GameReviewRatingConfig>();
    
    foreach (BXmlNode node in nodelist) {
      configs.Add(GetByXml(node));
    }
    
    return configs;
  }      
  
  //helpers
  public static GameReviewRatingConfig GetPlatform(string platform){
    // Returns the first entry whose platform matches exactly, or null if none does, including when
    // the list is empty.
    foreach(var config in Main.gameConfig.gameReviewRatings){
        if(config.platform == platform){
            return config;
        }
    }
    return null;
  }
}
