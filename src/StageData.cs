/*
 * Describes one stage: its priority, name, background key and sky colour, plus the waves attached
 * to it through AddWave, ordered by each wave's own priority.
 */
using UnityEngine;

public class StageData : iData
{
	private int priority;
	private string name =string.Empty;
	private string bg = string.Empty;
	
	private Color skyColor = new Color();
	
	private OrderedList<WaveData> waveList= new OrderedList<WaveData>();
	
	public StageData(string id,int priority,string name,string bg,float r, float g, float b){
		this.id = id.Trim();
		
		this.priority = priority;
		this.name = name;
		this.bg = bg;
		
		// The 0–255 components are scaled to the 0–1 range that Color expects, so r = 128 gives
		// about 0.502. The three-argument constructor leaves alpha at 1.
		this.skyColor = new Color(r / 255f, g / 255f, b / 255f);
	}
	
	public int Priority {
		get {
			return this.priority;
		}
	}
	
	public string Name {
		get {
			return this.name;
		}
	}
	
	public string Bg {
		get {
			return this.bg;
		}
	}
	
	public Color SkyColor {
		get {
			return this.skyColor;
		}
	}
	
	public OrderedList<WaveData> WaveList {
		get {
			return this.waveList;
		}
	}
	
	public void AddWave(WaveData data){
		this.waveList.Add(data.Priority, data);
	}
}
