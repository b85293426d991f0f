/*
 * Collects experiment and variant pairs through Variant and, on Complete, sends one om_experiment
 * call per pair before ending the event.
 */
using System.Collections.Generic;
using XLua; 

[Hotfix]
public class ExperimentEvent : AnalyticsEvent {
    /// <summary>
    /// Experiments and variants are parallel lists; Variant appends to both, so index i in one
    /// matches index i in the other.
    /// </summary>
    List<int> experiments;
    List<int> variants; 
    
    public ExperimentEvent() { 
        experiments=new List<int>(); 
        variants=new List<int>(); 
    } 
    
    protected override string CallType {  
        get {
            return "om_experiment";
        }
    }
    
    public void Complete() {
        // With no recorded pairs nothing is sent, but the event still ends.
        for (int i=0; i<experiments.Count; ++i) {
            Call["experiment_id"] = experiments[i].ToString();
            Call["variant_id"] = variants[i].ToString();

            Send();
        }

        Analytics.EndEvent(this);
    }
    
    public void Variant(int experiment, int variant) {
        experiments.Add(experiment); 
        variants.Add(variant); 
    }
}
