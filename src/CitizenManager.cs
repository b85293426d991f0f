/*
 * Tracks a pool of citizen entities and lends them to buildings that consume citizens while a job
 * runs. Citizens enter through AddCitizens as available. StartCitizenJob or ContinueCitizenJob
 * picks them at random for a consumer and moves them to busy, and StopCitizenJob for that consumer
 * returns them to available. The dictionary from consumer to worker list records who works where.
 * Reset must run before anything else, because the lists are null until it creates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CitizenManager : MonoBehaviour {
	
	// XOR fakery
	const int FAKE_RANDOM = 123456789;
	const uint XOR1 = 1129162017;
	const uint XOR2 = 4180404977;
	/// <summary>
	/// One coefficient set is shared by the creation of m_fuzzedAvailableCount and by every read
	/// and write through m_availableCount, so a stored count only reads back correctly with these
	/// same coefficients.
	/// </summary>
	public static FuzzingCoefficients citCoefficients = new FuzzingCoefficients {
		random = FAKE_RANDOM,
		xor1 = XOR1,
		xor2 = XOR2
	};

	// NOTE
	//	When at at another players GH, citizens should constantly be available.
	//	When at your own GH, they are spawned in depending on your record of available citizens at your GH.
	//
	//	When you travel, make sure to remove the unused citizens, and the currently running jobs.
	//	If you travel, have not been home in a while, and have enough resources to finish a job,
	//	spawn in all the citizens you need.

	private FuzzedInt m_fuzzedAvailableCount = FuzzedInt.Create(ref citCoefficients);
	/// <summary>
	/// Holds every citizen the manager owns, whether available or busy; only AddCitizens and
	/// RemoveCitizens change it.
	/// </summary>
	private List<EntityController> m_citizens;
	/// <summary>
	/// The job methods move citizens between this list and m_busyCitizens, and every method here
	/// that changes this list also moves m_availableCount by one per citizen, keeping the two
	/// equal.
	/// </summary>
	private List<EntityController> m_availableCitizens;
	private List<EntityController> m_busyCitizens;
	/// <summary>
	/// A consumer present as a key counts as already staffed to ContinueCitizenJob; StopCitizenJob
	/// deletes the key.
	/// </summary>
	private Dictionary<EntityController, List<EntityController>> m_citizenConsumerJobs;

	void Awake() {
		// Unity calls Awake before Start, so the collections exist before other scripts call in.
		Reset();
	}

	void Start() {
		
	}

	void Update() {
		
	}

	public void Reset() {
		// New collections replace the old ones, so lists handed out earlier by
		// GetAvailableCitizens or GetCitizenConsumerJobs keep pointing at the discarded ones, and
		// no citizen is told its job stopped.
		m_citizens = new List<EntityController>();
		m_availableCitizens = new List<EntityController>();
		m_busyCitizens = new List<EntityController>();
		m_citizenConsumerJobs = new Dictionary<EntityController, List<EntityController>>();
		m_availableCount = 0;
	}

	// CITIZEN CONTROL
	public void AddCitizens(List<EntityController> citizens) {
		// There is no duplicate check: passing a citizen already managed adds a second entry to
		// both lists and counts it twice.
		foreach (EntityController citizen in citizens) {
			m_citizens.Add(citizen);
			// Each citizen is placed at its home's position before it becomes available.
			citizen.ForcePosition(citizen.GetCitizenHome().isobody.position);
			m_availableCitizens.Add(citizen);
			++m_availableCount;
		}
	}

	// CITIZEN WORK CONTROL
	public void ContinueCitizenJob(EntityController citizenConsumer) {
		// Jobs are continued only at a peaceful home; anywhere else this logs and assigns nobody.
		if (!Main.GetInstance().IsAtPeacefulHome()) {
			Debug.Log("What do we do with citizen manager trying to continue citizen jobs when away?");
			return;
		}
		if (m_availableCount < citizenConsumer.NumCitizensConsumed()) {
			Util.ForceSplunkLog("Trying to continue citizen job without enough citizens: " + Tag.GetStringFromTag(citizenConsumer.entityId));
			return;
		}
		if (m_citizenConsumerJobs.ContainsKey(citizenConsumer)) {
			DBG.Log("Trying to continue citizen job on " + citizenConsumer.entityId + " when citizens are already working", DBG.LogSeverity.SEVERE);
			return;
		}

		// Citizens should be in Home, either from starting Armory, or having all GH spawning in citizens on logging in.
		m_citizenConsumerJobs[citizenConsumer] = new List<EntityController>();
		for (int i = 0; i < citizenConsumer.NumCitizensConsumed(); ++i) {
			// The pick is random, then removal is by value, so each pass shrinks the pool by one
			// and the next pick cannot repeat a citizen.
			EntityController citizen = m_availableCitizens[Util.RandomRange(0, m_availableCitizens.Count)];
			m_availableCitizens.Remove(citizen);
			--m_availableCount;
			m_busyCitizens.Add(citizen);
			// Unlike StartCitizenJob, this tells each citizen to continue rather than start, and
			// it does not refresh the HUD.
			citizen.ContinueCitizenJob(citizenConsumer);
			m_citizenConsumerJobs[citizenConsumer].Add(citizen);
		}
	}

	public void StartCitizenJob(EntityController citizenConsumer) {
		// Where ContinueCitizenJob logs and returns, a shortfall here throws, and there is no home
		// or already-running check first.
		if (m_availableCount < citizenConsumer.NumCitizensConsumed()) {
			Util.ForceSplunkLog("Not enough citizens to start :" + Tag.GetStringFromTag(citizenConsumer.entityId));
			throw new Exception("Not enough citizens");
		}
		m_citizenConsumerJobs[citizenConsumer] = new List<EntityController>();
		for (int i = 0; i < citizenConsumer.NumCitizensConsumed(); ++i) {
			EntityController citizen = m_availableCitizens[Util.RandomRange(0, m_availableCitizens.Count)];
			m_availableCitizens.Remove(citizen);
			--m_availableCount;
			m_busyCitizens.Add(citizen);
			citizen.StartCitizenJob(citizenConsumer);
			m_citizenConsumerJobs[citizenConsumer].Add(citizen);
		}
		Main.GetInstance().updateHud(Main.GetInstance().pm);
	}

	public void StopCitizenJob( EntityController citizenConsumer ) {
		if (citizenConsumer == null) {
			return;
		}
		if (m_citizenConsumerJobs.ContainsKey(citizenConsumer)) {
			// The loop walks backward because each pass removes the citizen from the list being
			// indexed.
			for (int i = m_citizenConsumerJobs[citizenConsumer].Count - 1; i >= 0; --i) {
				EntityController citizen = m_citizenConsumerJobs[citizenConsumer][i];
				citizen.StopCitizenJob(citizenConsumer);
				m_busyCitizens.Remove(citizen);
				m_availableCitizens.Add(citizen);
				++m_availableCount;
				m_citizenConsumerJobs[citizenConsumer].Remove(citizen);
			}

			m_citizenConsumerJobs.Remove(citizenConsumer);
			Main.GetInstance().updateHud(Main.GetInstance().pm);
		} else {
			Debug.Log("NULL CHECK: trying to stop citizen consumer job that doesn't exist");
		}

		// These window refreshes run whether or not the consumer had a job.
		if (WinMgr.GetInstance().HasMarketWinBeenOpened()) {
			WinMgr.GetInstance().RefreshMarketSlots();
		}
		if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) > 0 
		    && WinMgr.GetInstance().IsNationSelectActive() 
		    && Main.GetInstance().pm.GetNation() != TagEnum.DEFAULT) 
		{
			WinMgr.GetInstance().RefreshNationSelect();
		}
		if(WinMgr.GetInstance().IsUpgradeActive()){
			WinMgr.GetInstance().RefreshUpgradeUI();
		}
	}

	public void StartCitizenJob(int workers) {
		// The armory entity found by tag query becomes the consumer, and workers citizens are
		// recorded under it as in the other overload.
		EntityController cit = (EntityController)Main.GetInstance().tagQuery.GetOne(TagEnum.armory);
		m_citizenConsumerJobs[cit] = new List<EntityController>();
		for(int i = 0;i<workers;i++){
			EntityController citizen = m_availableCitizens[Util.RandomRange(0,m_availableCitizens.Count)];
			m_availableCitizens.Remove(citizen);
			--m_availableCount;
			m_busyCitizens.Add(citizen);
			citizen.StartCitizenJob(cit);
			m_citizenConsumerJobs[cit].Add(citizen);
		}
		Main.GetInstance().updateHud(Main.GetInstance().pm);
	}

	/// <summary>
	/// Frees the cheapest jobs first. Example: jobs B (cost 20, 1 worker), A (50, 2) and C (80, 3)
	/// with numWorkers 3 give B then A, so 70 is returned with consumers [B, A]. With numWorkers 10
	/// only 6 workers are reached, so 0 is returned while consumers still lists all three.
	/// </summary>
	public int GetCostToFreeUpWorkers( int numWorkers, out List<EntityController> consumers ) {
		consumers = new List<EntityController>();
		List<KeyValuePair<EntityController, List<EntityController>>> pairList = new List<KeyValuePair<EntityController, List<EntityController>>>();
		foreach(EntityController ec in m_citizenConsumerJobs.Keys){
			if(m_citizenConsumerJobs.ContainsKey(ec)) {
				var list = m_citizenConsumerJobs[ec];
				// Jobs whose worker list is empty, such as one emptied by RemoveCitizens, are
				// skipped.
				if(list.Count > 0) {
					pairList.Add(new KeyValuePair<EntityController, List<EntityController>>(ec, list));
				}
			} else {
				Debug.Log("NULL CHECK:  Why does consumer jobs have no consumer key");
			}
		} 
		pairList.Sort((p1, p2) => p1.Key.GetJobBuyThroughCost().CompareTo(p2.Key.GetJobBuyThroughCost()));
		int count = 0;
		int cost = 0;
		foreach(var p in pairList){
			cost += p.Key.GetJobBuyThroughCost();
			count+=p.Value.Count;
			consumers.Add(p.Key);
			if(count>=numWorkers){
				break;
			}
		}
		return count >= numWorkers ? cost : 0;
	}

	public Dictionary<EntityController, List<EntityController>> GetCitizenConsumerJobs() {
		// The live dictionary is returned, so a caller's changes alter the manager's records.
		return m_citizenConsumerJobs;
	}

	public List<EntityController> GetCitizensOnJob( EntityController citizenConsumer ) {
		// The result is a copy, and an unknown consumer gives an empty list.
		List<EntityController> consumers = new List<EntityController>();
		if (m_citizenConsumerJobs.ContainsKey(citizenConsumer)) {
			consumers.AddRange(m_citizenConsumerJobs[citizenConsumer]);
		}

		return consumers;
	}

	public bool HasEnoughCitizensToContinueJob( EntityController citizenConsumer ) {
		// Applies the same test as the guard in ContinueCitizenJob.
		return m_availableCount >= citizenConsumer.NumCitizensConsumed();
	}

	// STATS OF CITIZENS
	public int GetNumCitizensAvailable() {
		return m_availableCount;
	}

	public bool IsCitizenAvailable(EntityController citizen) {
		return m_availableCitizens.Contains(citizen);
	}

	public List<EntityController> GetAvailableCitizens() {
		return m_availableCitizens;
	}

	public bool CanFreeUpWorkers(int numWorkers) {
		// Counts busy citizens overall, regardless of how they are spread across jobs.
		return m_busyCitizens.Count >= numWorkers;
	}

	public int GetNumCitizensForRevolution() {
		// Keeps the result between 1 and the citizen total; with 3 citizens a larger setting
		// yields 3.
		return Mathf.Clamp(GlobalVars.NATION_CHANGE_CITIZENS_USED, 1, m_citizens.Count);
	}

	public void RemoveCitizens(List<EntityController> citizens) {
		// The guard compares against the available count only, and when it fails none of the
		// citizens are removed.
		if (m_availableCount < citizens.Count) {
			Debug.LogWarning("Tried to remove citizens but not enough were available");
			return;
		}

		foreach (EntityController citizen in citizens) {
			if (m_availableCitizens.Remove(citizen)) {
				--m_availableCount;
			} else if (m_busyCitizens.Remove(citizen)) {
				foreach (List<EntityController> workers in m_citizenConsumerJobs.Values) {
					workers.Remove(citizen);
				}
			}

			m_citizens.Remove(citizen);
			Main.GetInstance().RemoveFromSimulation(citizen, true);
		}
		// The caller's list is emptied once the citizens have been removed.
		citizens.Clear();
	}

	public int GetTotalCitizens() {
		return m_citizens.Count;
	}

	/// <summary>
	/// Each ++ or -- on this property does a Get followed by a Set on the stored value.
	/// </summary>
	private int m_availableCount {
		get { return m_fuzzedAvailableCount.Get(ref citCoefficients); }
		set { m_fuzzedAvailableCount.Set(ref citCoefficients, value); }
	}
}
