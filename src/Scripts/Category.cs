/// <summary>
/// Category and SubCategory hold no data; each has only an empty constructor.
/// </summary>
public class Category
{

    public Category()
    {
    }
}

//二级栏目
public class SubCategory
{
	public SubCategory()
	{
	}
}
