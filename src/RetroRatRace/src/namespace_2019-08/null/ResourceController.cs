using OpenTK.Audio;



class ResourceController
            : Tween2<ResourceHandle>
{
    private pt controller = new pt();


    public override float MinValue {
        get { return controller.eze(); }
    }

    public override float MaxValue {
        get { return controller.ezf(); }
    }
    protected override bool CanStep {
        get { return controller.gqp; }
    }
    protected override void OnComplete() { controller.ezh(); }   

    protected override float CurrentValue {
        get { return (controller.ezj()); }
        set { controller.gqk = value; }
    }
    protected override float Goal {
        get { return (controller.ezk()); }
        set { controller.gql = value; }
    }

    protected override void StartTween(ResourceBase a, float x, float y)
    {
        pr handle = ((ResourceHandle)a).Native;

        controller.__n2f485ecfcaf45d88f873a621(handle, x, y, true);
    }


    protected override void Seek(float x, float y)
    {
        controller.ezi(x, y);
    }
    
    

    ~ResourceController()
    {
        Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed) { return; }

        if (disposing)
        {
            controller.Dispose();
        }

        disposed = true;

        base.Dispose(disposing);
    }

    private bool disposed = false;
}
