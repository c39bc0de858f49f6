/*
 * Lets a player pick a boot amount from a fixed table with a slider and shows the pot limit and
 * maximum bet derived from it. On create it stores the boot on TableInfo and requests a new
 * private room with it.
 */
using UnityEngine;

public class PrivateTableView : BaseView
{
    public tk2dUIProgressBar progressBar;
    public tk2dUIToggleButton noLimitToggle;
    
    public tk2dTextMesh bootAmountText;
    public tk2dTextMesh noOfBlingText;
    public tk2dTextMesh maxBetText;
    public tk2dTextMesh tableLimitText;

    private int _booAmount = 0;

    public int BootAmount
    {
        set
        {
            _booAmount = value;
            bootAmountText.text = string.Empty + value;
        }
        get
        {
            return _booAmount;
        }
    }

    private long _tableLimit = 0;

    public long TableLimit
    {
        set
        {
            _tableLimit = value;
            tableLimitText.text = string.Empty + value;
        }
        get
        {
            return _tableLimit;
        }
    }

    private long _maxBet = 0;

    public long MaxBet
    {
        set
        {
            _maxBet = value;
            maxBetText.text = string.Empty + value;
        }
        get
        {
            return _maxBet;
        }
    }

    /// <summary>
    /// Valid indexes run from 0 to 19, and OnSlide maps the slider onto them.
    /// </summary>
    int[] bootAmounts = {2,4,8,10,20,40,50,80,100,200,400,500,800,1000,2000,5000,6000,10000,20000,25000};

    void OnEnable()
    {
        // Resets the boot and the slider each time the view opens; the limit and max-bet labels
        // keep their last text until OnSlide runs.
        BootAmount = 0;
        progressBar.Value = 0;        
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            HideView();
        }   
    }

    public void OnSlide()
    {
        // The slider value is lerped onto 0..19 and truncated: a value of 0.5 gives 9.5, index 9,
        // boot 200, and only 1.0 reaches 25000.
        BootAmount = bootAmounts[(int)Mathf.Lerp(0,bootAmounts.Length-1,progressBar.Value)];
        TableLimit = (long)Utility.GetPotLimit(BootAmount);
        MaxBet = (long)Utility.GetMaxChaalAmount(BootAmount);
    }

    public void OnCreateTable()
    {
    	HideView();
        // The boot is set on TableInfo before SetTableProperties and before the room request.
        TableInfo.Instance.BootAmount = BootAmount;
        TableInfo.Instance.SetTableProperties();
        appwarp.GetInstance().CreateNewPrivateTurnRoom(BootAmount);
    }   
}
