/*
 * Shows a long FAQ list in an NGUI scroll view by reusing a fixed set of slot rows.
 * CustomerSupportInit stores the question and answer lists and creates m_listSize rows from
 * startIndex, hiding and pooling those past the last question. When the scroll view raises
 * CloseToBoundsEvent, LoadItemsIntoList shifts the shown window of indices, tracked by m_TopIndex
 * and m_BottomIndex, by up to m_BufferSize. Rows at one end go back to m_slotPool and are refilled
 * for the other end. The table is then repositioned, and the view and clip offset are moved by the
 * reference row's shift.
 */
using UnityEngine;

using System.Collections.Generic;



public class CustomerSupportInfiniteScrollController : MonoBehaviour {

	private List<string> m_questions = new List<string>();

	private List<string> m_answers = new List<string>();

	private Stack<Transform> m_slotPool = new Stack<Transform>();



	private int m_TopIndex;

	private int m_BottomIndex;



	public int m_BufferSize;

	public int m_listSize;

	public GameObject FAQContainer;

	public GameObject FAQSlot;

	public UIScrollView scrollView;

	public UITable table;

	public UIPanel panel;



	/// <summary>
	/// The custom sort puts rows whose slot component is disabled before enabled ones, then orders
	/// rows by ascending question number.
	/// </summary>
	void Start()

	{

		scrollView.CloseToBoundsEvent += LoadItemsIntoList;



		table.sorting = UITable.Sorting.SortingForInfinte;

		table.onCustomSort += delegate(Transform transform1, Transform transform2) {

			CustomerSupportSlotController c1 = transform1.GetComponent<CustomerSupportSlotController>();

			CustomerSupportSlotController c2 = transform2.GetComponent<CustomerSupportSlotController>();

			

			if(c1.enabled && !c2.enabled) 

			{

				return 1;

			}

			else if (!c1.enabled && c2.enabled)

			{

				return -1;

			}

			

			if (c1.questionNumber > c2.questionNumber)

			{

				return 1;

			}

			else if (c1.questionNumber < c2.questionNumber)

			{

				return -1;

			}

			else {

				return 0;

			}

		};

	}



	/// <summary>
	/// Returns without changes when the lists differ in length or are empty. A startIndex below
	/// zero or above the count is reset to 0, while a startIndex equal to the count passes and
	/// leaves every row inactive.
	/// </summary>
	public void CustomerSupportInit(List<string> inQuestions, List<string> inAnswers, int startIndex, int listSize, int bufferSize)

	{

		if (inQuestions.Count != inAnswers.Count)

		{

			DBG.Log("Customer Support Infinite Scroll Controller: The number of questions do not match up with the number of answers.", DBG.LogSeverity.ERROR);

			return;

		}

		else if (inQuestions.Count == 0 || inAnswers.Count == 0)

		{

			return;

		}



		if (startIndex < 0 || startIndex > inQuestions.Count)

		{

			DBG.Log("Start index out of range", DBG.LogSeverity.WARN);

			startIndex = 0;

		}



		m_TopIndex = startIndex;

		// The bottom starts one below the top and rises once per filled row; with 12 questions,
		// startIndex 5 and 10 rows, indices 5 to 11 are shown and the bottom ends at 11.
		m_BottomIndex = m_TopIndex - 1;

		m_BufferSize = bufferSize;

		m_listSize = listSize;

		m_questions = inQuestions;

		m_answers = inAnswers;

		m_listSize = listSize;



		if (inQuestions.Count < listSize)

			listSize = inQuestions.Count;



		scrollView.CloseToBoundsEvent += LoadItemsIntoList;



		// The loop runs m_listSize times; each index with no question gets an inactive row pushed
		// onto the pool for later reuse.
		for (int i = startIndex; i < startIndex + m_listSize; i++)

		{

			GameObject slot = NGUITools.AddChild(FAQContainer, FAQSlot);

			CustomerSupportSlotController controller = slot.GetComponent<CustomerSupportSlotController>();



			// Every index up to the last question gets a row, whatever startIndex is.
			if (i < m_questions.Count)

			{

				controller.Init(i, m_questions[i], m_answers[i]);

				NGUITools.SetActive(slot, true);

				m_BottomIndex ++;

			}

			else

			{

				NGUITools.SetActive(slot, false);

				m_slotPool.Push(slot.transform);

			}

		}

		table.Reposition(true);

	}



	private void DeactivateChild(Transform child)

	{

		// Pushing and hiding go together because ActivateChild pops from this same stack and
		// reactivates the row.
		m_slotPool.Push(child);

		NGUITools.SetActive(child.gameObject, false);

	}



	private void ActivateChild(int questionNumber, string question, string answer)

	{

		// An empty pool grows by one new row, and m_listSize is raised to count it.
		if (m_slotPool.Count == 0)

		{

			Debug.LogError("Cannot activate slot, slot pool is empty. Adding a new one.");



			GameObject slot = NGUITools.AddChild(FAQContainer, FAQSlot);

			m_slotPool.Push(slot.transform);

			m_listSize ++;

		}



		Transform t = m_slotPool.Pop();

		t.GetComponent<CustomerSupportSlotController>().Init(questionNumber, question, answer);

		NGUITools.SetActive(t.gameObject, true);

	}



	private void DeactivateChildren(bool removeFromBottom, int bufferIncrement)

	{

		int startIndex;

		int endIndex;



		if (removeFromBottom)

		{

			// Recycles the rows holding the last bufferIncrement question indices, or the first
			// bufferIncrement when removeFromBottom is false.
			startIndex = m_BottomIndex + 1 - bufferIncrement;

			endIndex = m_BottomIndex + 1;

		}

		else

		{

			startIndex = m_TopIndex;

			endIndex = m_TopIndex + bufferIncrement;

		}



		// Rows are matched by their questionNumber, not their child order, and inactive rows are
		// skipped; with bottom 11 and increment 3, rows 9, 10 and 11 are recycled.
		for (int i = 0; i < table.transform.childCount; i ++)

		{

			Transform child = table.transform.GetChild(i);

			if (!child.gameObject.activeSelf)

				continue;

			int q = child.GetComponent<CustomerSupportSlotController>().questionNumber;

			if (q >= startIndex && q < endIndex)

				DeactivateChild(child);

		}

	}



	private void ActivateChildren(int startIndex, int bufferIncrement)

	{

		for (int i = startIndex; i < startIndex + bufferIncrement;  i++)

		{

			// Indices outside 0 to Count-1 are skipped, so no row is filled for them.
			if (i <= m_questions.Count - 1 && i >= 0)

				ActivateChild(i, m_questions[i], m_answers[i]);

		}

	}



	/// <summary>
	/// Acts only while the scroll view has momentum and itemsLoaded is false. It sets itemsLoaded
	/// at the end, so later calls do nothing until the flag is false again.
	/// </summary>
	public void LoadItemsIntoList(bool scrollToTop)

	{

		if (scrollView.currentMomentum != Vector3.zero && !scrollView.itemsLoaded)

		{

			Transform referenceTransform;

			int bufferIncrement;



			if (scrollToTop)

			{

				// Moves up by m_BufferSize or by the rows left above, whichever is smaller; top 2
				// with buffer 5 gives 2.
				bufferIncrement = (m_BufferSize <= m_TopIndex) ? m_BufferSize : m_TopIndex;

				

				// If the bufferIncrement is zero, do not proceed because this means that there are no more 

				// questions on this particular page

				if (bufferIncrement <= 0)

					return;



				// Cache the first child of the table

				referenceTransform = table.transform.GetChild(0);



				// Deactivate the items at the end of the list

				DeactivateChildren(scrollToTop, bufferIncrement);

				// Fills the indices just above the current top, then moves both window ends up by
				// the same amount.
				ActivateChildren(m_TopIndex - bufferIncrement, bufferIncrement);



				m_TopIndex = m_TopIndex - bufferIncrement;

				m_BottomIndex = m_BottomIndex - bufferIncrement;

			}

			else

			{

				// Rows left below are Count minus (bottom + 1); 20 questions, bottom 17 and buffer
				// 5 gives 2.
				bufferIncrement = (m_BufferSize <= (m_questions.Count - (m_BottomIndex+1))) ? m_BufferSize : (m_questions.Count - (m_BottomIndex+1));



				if (bufferIncrement <= 0)

					return;



				referenceTransform = table.transform.GetChild(table.transform.childCount - 1);



				DeactivateChildren(scrollToTop, bufferIncrement);

				ActivateChildren(m_BottomIndex + 1, bufferIncrement);



				// The window moves down: the recycled top rows now hold the indices after the old
				// bottom.
				m_TopIndex = m_TopIndex + bufferIncrement;

				m_BottomIndex = m_BottomIndex + bufferIncrement;

			}



			// The reference row's local position is read before and after Reposition to measure
			// how far the table moved it.
			Vector3 oldGameObjectPosition = referenceTransform.localPosition;



			table.keepWithinPanel = false;

			table.Reposition(true);



			Vector3 scrollViewDeltaPosition = referenceTransform.localPosition - oldGameObjectPosition;



			Vector3 scrollViewPos = gameObject.transform.localPosition;

			// The view is moved down and the clip offset up by that same distance, the way NGUI
			// scrolling pairs them, to offset the rows moved by Reposition.
			scrollViewPos.y -= scrollViewDeltaPosition.y;

			gameObject.transform.localPosition = scrollViewPos;



			Vector3 offset = panel.clipOffset;

			offset.y += scrollViewDeltaPosition.y;

			panel.clipOffset = offset;



			scrollView.UpdateScrollbars(true);

			// Set only after a successful shift; the early returns above leave the flag unchanged.
			scrollView.itemsLoaded = true;

		}

	}

}
