/*
 * Hosts the approval list on top of a shared repository that also serves as the binding context.
 * The constructor subscribes to repository events, hands the repository a callback for clearing
 * the list's selection, and starts a background call without waiting for it. Two selection
 * handlers turn collection-view changes into the repository's selected-request set.
 */
using GarreRex.API.Services;
using GarreRex.ViewModels.Controls;
using System.Linq;
using System.ComponentModel;


using DevExpress.Maui.CollectionView;

using Microsoft.Maui;

using CommunityToolkit.Maui.Core.Extensions;

namespace GarreRex.Pages;

public partial class ApprovalPage : ContentPage
{

    private AppDataRepository _repo;

    public AppDataRepository Model => _repo;


    public bool ApprovalMultiselect => Model.ApprovalMultiselect;


    public ApprovalPage(AppDataRepository viewModel)
    {


        BindingContext = viewModel;

        _repo = viewModel;
        _repo.PropertyChanged += _repo_PropertyChanged;
        _repo.ForceInvalidateUI += invalidateArrangement;
        
        // The callback reads ApprovalCollection, which exists only after InitializeComponent
        // below, so the repository must not call it before construction finishes.
        _repo.CleanApprovalActivity = clearCollectionSelection;
        

     


        InitializeComponent();


        // The construction does not wait for this, and the returned task is discarded.
        _ = System.Threading.Tasks.Task.Run(async () =>
        {

            await _repo.ApproveInPast();

        });


    }

    private void _repo_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(AppDataRepository.ApprovalMultiselect))
        {
            // Re-raising on the page lets bindings to this page's own ApprovalMultiselect refresh.
            OnPropertyChanged(e.PropertyName);
        }

    }


    protected override void OnAppearing()
    {
        base.OnAppearing();

        _repo.ForceNotifyApprovalPage();
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();

    }




    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
    }

    void invalidateArrangement()
    {


    }


    private void CollectionView_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
    {
        // Distinct collapses repeated entries, so a selection of A, A, B is stored as A, B.
        _repo.SetApprovalSelectedRequests(e.CurrentSelection.OfType<ApprovalItemViewModel>().Distinct().ToObservableCollection());
    }

    private void DXCollectionView_SelectionChanged(object sender,
    DevExpress.Maui.CollectionView.CollectionViewSelectionChangedEventArgs e)
    {

        var selection = _repo.ApprovalTypedSelectedRequests;


        // Removals run before additions, so an item that is both removed and added stays selected.
        e.RemovedItems.OfType<ApprovalItemViewModel>().ToList().ForEach(r => selection.Remove(r));
        e.AddedItems.OfType<ApprovalItemViewModel>().ToList().ForEach(r => selection.Add(r));


        // Distinct drops an added item that was already in the set.
        _repo.SetApprovalSelectedRequests(selection.Distinct().ToObservableCollection());

    }

    void clearCollectionSelection()
    {
        ApprovalCollection.SelectedItems = null;
    }

}
