using System;
using System.Collections;

/// <summary>
/// 基础堆
/// </summary>
public class Heap
{
	private IComparer m_comparator;
	private int m_count;
	private object[] m_nodes;
	
	public Heap(IComparer comparator)
	{
		m_comparator = comparator;
		
		m_count = 0;
		m_nodes = new object[10];
	}


	/// <summary>
	/// 插入堆
	/// </summary>
	/// <param name="obj">Object.</param>
	public void insert(object obj)
	{
		// Keeping one copy per object lets re-inserting act as a priority update. contains and
		// remove both use Equals, and they scan linearly.
		if (this.contains(obj)){
			this.remove(obj);
		}

		int cap = m_nodes.Length;
		if (m_count == cap)
		{
			// Capacity doubles when full, for example 10 -> 20 -> 40.
			object[] tmp = new object[cap + cap];
			Array.Copy(m_nodes, 0, tmp, 0, cap);
			m_nodes = tmp;
		}
		
		int n = m_count;
		// Sift-up: parents that compare greater than obj move down, so the smallest element by the
		// comparer ends up at the root.
		while (n > 0)
		{
			int p = this.parent(n);
			if (this.compare(obj, m_nodes[p]) < 0)
			{
				m_nodes[n] = m_nodes[p];
				n = p;
			}
			else
			{
				break;
			}
		}

		m_nodes[n] = obj;
		m_count++;
	}

	/// <summary>
	/// 抽取堆顶
	/// </summary>
	public object extract()
	{
		if (m_count < 1)
		{
			return null;
		}

		object e = m_nodes[0];
		this.remove(0);
		return e;
	}

	public object remove(object obj) {
		int k = -1;
		for (int i = 0; i < m_count; i ++) {
			// This keeps the last matching index rather than the first. A null slot below m_count
			// would throw here.
			if (m_nodes[i].Equals(obj)) {
				k = i;
			}
		}
		if (k == -1) {
			return null;
		} else {
			object e = m_nodes[k];
			remove(k);
			return e;
		}
	}

	/// <summary>
	/// 删除指定节点
	/// </summary>
	/// <param name="k">The index.</param>
	public void remove(int k)
	{
		// The last element fills the hole at k and sifts down, or up when it is smaller than the
		// hole's parent (removing an inner node).
		m_count--;
		object v = m_nodes[m_count];
		
		int j;
		while ((j = this.left(k)) < m_count)
		{
			int i = this.right(k);
			// The smaller of the two children is chosen; a missing right child falls back to the
			// left one.
			j = (i >= m_count || this.compare(m_nodes[j], m_nodes[i]) < 0) ? j : i;
			if (this.compare(v, m_nodes[j]) > 0)
			{
	        	m_nodes[k] = m_nodes[j];
				k = j;
			}
			else
			{
				break;
			}
		}
		while (k > 0 && this.compare(v, m_nodes[this.parent(k)]) < 0)
		{
			m_nodes[k] = m_nodes[this.parent(k)];
			k = this.parent(k);
		}
		
		m_nodes[k] = v;
		
		// The vacated tail slot is cleared so the heap holds no stale reference.
		m_nodes[m_count] = null;
	}

	/// <summary>
	/// 获取堆顶
	/// </summary>
	public object peek()
	{
		if (m_count < 1)
		{
			return null;
		}
		
		return m_nodes[0];
	}

	/// <summary>
	/// 清空
	/// </summary>
	public void clear()
	{
		for (int i = 0; i < m_nodes.Length; i++)
		{
			m_nodes[i] = null;
		}
		
		m_count = 0;
	}

	/// <summary>
	/// 是否包含该对象
	/// </summary>
	/// <param name="obj">Object.</param>
	public bool contains(object obj) {
		for (int i = 0; i < m_count; i ++) {
			if (m_nodes[i].Equals(obj)) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// 获取堆中元素个数
	/// </summary>
	public int size()
	{
		return m_count;
	}
	
	/**
	 * Compares two objects.
	 */
	protected int compare(object o1, object o2)
	{
		return m_comparator.Compare(o1, o2);
	}
	
	/**
	 * Returns the parent position of a node.
	 */
	protected int parent(int index)
	{
		return (index - 1) >> 1;
	}
	
	/**
	 * Returns the left position of a node.
	 */
	protected int left(int index)
	{
		return index + index + 1;
	}
	
	/**
	 * Returns the right position of a node.
	 */
	protected int right(int index)
	{
		return index + index + 2;
	}


	/// <summary>
	/// This is a raw array read. Indices at or beyond size() return null or stale slots, and
	/// indices past capacity throw.
	/// </summary>
	public object getItem(int index) {
		return m_nodes[index];
	}
}
