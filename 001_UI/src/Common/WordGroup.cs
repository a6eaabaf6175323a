/*
 * Ordered list of marquee words, filled by Add and read back by index.
 */
using System.Collections.Generic;

namespace Common
{
/// <summary>
/// 跑马灯词汇组，每条词汇只包括组，不包括前后缀如：[FFFFFF]等
/// </summary>
class WordGroup
{
	/// <summary>
	/// 待处理的词汇：每条词汇只包括组，不包括前后缀如：[FFFFFF]等
	/// </summary>
	private  List<string> groupList;

	public WordGroup()
	{
		groupList = new List<string>();
	}

	public void Add(string word){
		groupList.Add (word);
	}

	public int Count(){
		return groupList.Count;
	}

	public string GetWord(int index){
		// An index outside 0 to Count()-1 throws ArgumentOutOfRangeException.
		return groupList[index];
	}
}
}
